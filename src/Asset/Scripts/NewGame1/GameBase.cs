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
        if (GameManager.Instance.Game == this)
        {
            GameManager.Instance.Game = null;
        }
    }
}
