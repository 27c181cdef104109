/*
 * Switches screens by name. Goto stores one pending name. The next Update then finds the view
 * whose GameObject has that name, runs DestroyView on the old view and deactivates it, activates
 * the new one, runs its setup hooks and hides the mask panel. After that it calls UpdateView on
 * the current view every frame.
 */
using UnityEngine;

/// <summary>
/// 画面遷移の管理クラスです。画面はGameObjectの名前で識別する
/// </summary>
public class ViewManager : SingletonBehaviourBase<ViewManager>
{
    [SerializeField]
    private ViewBase[] views = null;

    // 遷移中に入力を遮るパネル
    [SerializeField]
    private GameObject maskPanel = null;

    private ViewBase currentView;
    private string nextViewName;
    private bool selfFadeInStart;

    // 遷移を予約する。次のフレームの頭で切り替わる
    public void Goto(string viewName)
    {
        // A second Goto before the switch happens is ignored, so the first request wins.
        if (nextViewName != null)
        {
            return;
        }
        nextViewName = viewName;
    }

    public string GetViewName()
    {
        return currentView != null ? currentView.name : string.Empty;
    }

    public void SetMaskPanel(bool flag)
    {
        if (maskPanel != null)
        {
            maskPanel.SetActive(flag);
        }
    }

    // 画面自身がフェードインを始めるかどうか
    public void SetSelfFadeInStartFlag(bool flag)
    {
        selfFadeInStart = flag;
    }

    private void Update()
    {
        if (nextViewName != null)
        {
            ChangeView(System.Array.Find(views, v => v.name == nextViewName));
            nextViewName = null;
        }
        if (currentView != null)
        {
            currentView.UpdateView();
        }
    }

    private void ChangeView(ViewBase next)
    {
        if (currentView != null)
        {
            currentView.DestroyView();
            currentView.gameObject.SetActive(false);
        }
        currentView = next;
        // Every screen change resets the time scale to normal speed.
        Time.timeScale = 1f;
        next.gameObject.SetActive(true);
        next.Initialize();
        next.GrabObjects();
        next.StartView();
        SetMaskPanel(false);
    }
}
