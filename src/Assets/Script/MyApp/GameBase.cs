/// <summary>
/// ミニゲームの基底クラス。InGameViewから初期化/破棄される
/// </summary>
public class GameBase : MonoBehaviourBase
{
    public virtual void Initialize()
    {
        GameManager.Instance.Game = this;
    }

    public virtual void Destroy()
    {
        // ゲーム中の演出表示を消す
        GameManager.Instance.ResetAll();
        // Clear the shared reference only if it still points here, so destroying an old game does
        // not unset a newer one that has already registered.
        if (GameManager.Instance.Game == this)
        {
            GameManager.Instance.Game = null;
        }
    }
}
