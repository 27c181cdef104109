/*
 * Turns a blur image effect on and off; Initialize turns it off, and SetBlurEffectEnable sets its
 * state directly.
 */
using UnityEngine;


/// <summary>
/// ポストエフェクト管理クラスです.
/// </summary>
public class PostEffectManager : SingletonBehaviourBase<PostEffectManager>
{
    #region 変数 class member.
    /// <summary>
    /// ブラー
    /// </summary>
    [SerializeField]
    private UnityStandardAssets.ImageEffects.BlurOptimized blueOptimizedEffect = null;

    #endregion 変数 class member.


    #region メソッド method.

    /// <summary>
    /// 初期化します.
    /// </summary>
    public void Initialize()
    {
        // ブラー
        this.blueOptimizedEffect.enabled = false;
    }

    /// <summary>
    /// ブラーエフェクト有効化
    /// </summary>
    public void SetBlurEffectEnable(bool enable)
    {
        // Toggling enabled on the component switches the blur on the camera on or off.
        this.blueOptimizedEffect.enabled = enable;
    }

    #endregion メソッド method.
}
