using UnityEngine.Events;

namespace Teldavik
{
    /// <summary>
    /// Values are implicit from 0, with Game3 continuing after Game2_Exit, so inserting an entry
    /// renumbers every later phase.
    /// </summary>
    public enum Phase
    {
        Game2_Initialize = 0,//ゲーム2：初期化状態
        Game2_PreWait, //ゲーム2：ゲーム準備状態
        Game2_Action,//ゲーム2：プレイヤーのアクション許可
        Game2_Throw,//ゲーム2：投てき
        Game2_ExThrow,//ゲーム2：時飛び投てき
        Game2_Fail,//ゲーム2：ファイル到達
        Game2_Finish, //ゲーム2：終了状態
        Game2_Exit,//ゲーム2：ステージ終了状態

        Game3_Initialize,//ゲーム3：初期化状態
        Game3_PreWait, //ゲーム3：ゲーム準備状態
        Game3_Action, //ゲーム3：プレイヤーのアクション許可
        Game3_Fail,//ゲーム3：ファイル到達
        Game3_Finish, //ゲーム3：終了状態
        Game3_Exit//ゲーム3：ステージ終了状態
    }

    /// <summary>
    /// Phase logic runs through Execute and reports back to the owner given by SetOwner.
    /// </summary>
    public interface GamePhase 
    {
		//お片づけ終了時の呼び出し関数設定
		void SetOnEnd( UnityAction _action );

		//オーナー設定
		void SetOwner(GameBase _owner);

        //フェーズが移行した場合、ゲームベースに通知する。
        void NotifyChangePhase(Phase _phase);

        //イベントをゲームベースへ通知する。
        void NotifyEvent(string _mes);

		//ゲーム更新処理
		void Execute();
	}
}
