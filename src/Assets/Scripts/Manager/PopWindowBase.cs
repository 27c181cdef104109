using UnityEngine;

/// <summary>
/// ポップアップウィンドウの基底クラスです.
/// </summary>
public class PopWindowBase : MonoBehaviourBase
{
    // ウィンドウのアニメーター
    public Animator animator;

    // サブウィンドウのアニメーター
    public Animator animator2;

    /// <summary>
    /// 開くアニメーション
    /// </summary>
    public virtual void AniStart()
    {
        // animator may be left unassigned; the window then opens without animation.
        if (animator != null)
        {
            animator.SetTrigger("Start");
        }
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    public virtual void AniExit()
    {
        // Closing only deactivates the object; no exit trigger is fired.
        MyGameObject.SetActive(false);
    }
}
