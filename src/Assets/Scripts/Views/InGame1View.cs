/*
 * Hosts game 1 as a view: Initialize and DestroyView are passed on to the serialized GameBase, and
 * the game 1 music starts when the view starts.
 */
using UnityEngine;

public class InGame1View : ViewBase
{
    [SerializeField]
    private GameBase game;


    #region "Life Cycle"
    public override void Initialize()
    {
        base.Initialize();

        game.Initialize();
    }
    

    public override void GrabObjects() { base.GrabObjects(); }

    public override void StartView()
    {
        base.StartView();

        AudioManager.Instance.PlayBGM(BGM.GAME1);
    }
    

    public override void UpdateView()
    {
        base.UpdateView();
    }

    public override void DestroyView()
    {
        game.Destroy();
    }
    #endregion
}
