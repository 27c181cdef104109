/*
 * Holds the game during the start countdown. On Phase.Game2_PreWait it asks GameManager to run the
 * countdown with FinishCountDown as its callback and starts the "hammer_start" animation. Execute
 * does no work, so the phase ends only when that callback calls Terminate or another phase
 * notification arrives while it runs.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Teldavik
{
	namespace Ingame_Game2
	{
		public class Game2Phase_Prewait : GamePhase
		{

			//オーナー
			private Game2 owner;

			//実行制御
			private bool doExec;
			//終了通知
			private UnityEngine.Events.UnityAction onEnd;

			//動作
			private bool execute;

			//カウントダウン時間
			private float countDown = 0.0f;

			/// <summary>
			/// 初期化
			/// </summary>
			public Game2Phase_Prewait()
			{
				execute = false;
			}
			/// <summary>
			/// 終了通知を登録
			/// </summary>
			public void SetOnEnd(UnityAction _action)
			{
				onEnd = _action;
			}
			/// <summary>
			/// オーナ登録
			/// </summary>
			public void SetOwner(GameBase _owner)
			{
				owner = _owner as Game2;
			}
			/// <summary>
			/// 通知を受け取る
			/// </summary>
			public void NotifyChangePhase(Phase _phase)
			{
				if(_phase == Phase.Game2_PreWait){
					Initialize();
				}else if(doExec){
					Terminate();
				}
			}
			public void NotifyEvent(string _mes)
			{
			}
			/// <summary>
			/// 動作実行
			/// </summary>
			public void Execute()
			{
				if(!execute){
					return;
				}
			}


			/// <summary>
			/// 初期化
			/// </summary>
			private void Initialize()
			{
				doExec = true;
				execute = true;
				countDown = 4.0f;

				GameManager.Instance.StartCountDown(FinishCountDown);
				owner.SetAnime("hammer_start",true,true);
			}
			/// <summary>
			/// 終了処理
			/// </summary>
			private void Terminate()
			{
				if(doExec){
					doExec = false;
					execute = false;
					if(onEnd != null){
						onEnd();
					}
				}
			}
			/// <summary>
			/// カウントダウン演出終了で呼ばれるコールバック
			/// </summary>
			private void FinishCountDown()
			{
				// Terminate's doExec check makes a callback that arrives after the phase has
				// already ended do nothing.
				Terminate();
			}
		}
	}
}
