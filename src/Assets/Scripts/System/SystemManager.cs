using UnityEngine;

/// <summary>
/// 起動クラス。各マネージャーを初期化して最初の画面へ遷移する
/// </summary>
public class SystemManager : SingletonBehaviourBase<SystemManager>
{
    [SerializeField]
    private Camera mainCamera = null;

    [SerializeField]
    private GameObject panelCamera = null;

    [SerializeField]
    private string firstViewName = "LogoView";

    /// <summary>
    /// InputManager reads this to convert touch positions to world space.
    /// </summary>
    public Camera MainCamera
    {
        get { return mainCamera; }
    }

    /// <summary>
    /// Every manager's Initialize runs before the first view is opened; Goto is kept last.
    /// </summary>
    private void Start()
    {
        AudioManager.Instance.Initialize();
        SpriteManager.Instance.Initialize();
        StringManager.Instance.Initialize();
        InputManager.Instance.Initialize();
        GameManager.Instance.Initialize();
        PopWindowManager.Instance.Initialize();
        CharacterUnlockManager.Instance.Initialize();
        FoxEventManager.Instance.Initialize();
        HeaderManager.Instance.Initialize();
        PostEffectManager.Instance.Initialize();
        SoundMuteButtonManager.Instance.Initialize();

        // panelCamera may be unassigned; otherwise it starts hidden.
        DispPanelCamera(false);
        ViewManager.Instance.Goto(firstViewName);
    }

    public void DispPanelCamera(bool flag)
    {
        if (panelCamera != null)
        {
            panelCamera.SetActive(flag);
        }
    }
}
