using UnityEngine;


/// <summary>
/// ヘッダー管理クラスです.
/// </summary>
public class HeaderManager : SingletonBehaviourBase<HeaderManager>
{
    #region メソッド method.

    /// <summary>
    /// 初期化します.
    /// </summary>
    public void Initialize()
   {
    }

    /// <summary>
    /// フレーム毎の処理
    /// </summary>
    private void Update()
    {
    }

    #endregion メソッド method.

}
