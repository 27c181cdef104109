/*
 * Shows the failure screen. Entering Game3_Fail hides the indicator, centres the player, plays the
 * lose animation and shows the failed display. The phase ends after 5 seconds or on the first new
 * tap, then hides the display and calls the end callback once.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Teldavik
{
	namespace Ingame_Game3
	{
		public class Game3Phase_Fail : GamePhase
		{

			//オーナー
			private Game3 owner;

			//実行制御
			private bool doExec;
			//終了通知
			private UnityEngine.Events.UnityAction onEnd;

			//動作
			private bool execute;

			//時間計測
			private float timer = 5.0f;
			//前フレームのタッチ状態
			private bool touchOld;


			/// <summary>
			/// 初期化
			/// </summary>
			public Game3Phase_Fail()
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
				owner = _owner as Game3;
			}
			/// <summary>
			/// 通知を受け取る
			/// </summary>
			public void NotifyChangePhase(Phase _phase)
			{
				if(_phase == Phase.Game3_Fail){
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
				//表示時間計測(タップした瞬間でも終了)
				bool touch = SingletonBehaviourBase<InputManager>.Instance.IsTouchDown;
				timer -= Time.deltaTime;
				// touchOld is taken in Initialize, so a touch held from before the phase must be
				// released and pressed again to end it early.
				if(timer <= 0.0f || (touch && !touchOld)){
					Terminate();
					return;
				}
				touchOld = touch;
			}


			/// <summary>
			/// 初期化
			/// </summary>
			private void Initialize()
			{
				doExec = true;
				execute = true;
				owner.Dispindicator(false);
				owner.PlayerPositionCenter();
				owner.SetAnime("lose",true,true);
				SingletonBehaviourBase<GameManager>.Instance.DispFailed(true);
				// The timer is reset here because the same field is used again each time the phase
				// is entered.
				timer = 5.0f;
				touchOld = SingletonBehaviourBase<InputManager>.Instance.IsTouchDown;
			}
			/// <summary>
			/// 終了処理
			/// </summary>
			private void Terminate()
			{
				if(doExec){
					doExec = false;
					execute = false;
					SingletonBehaviourBase<GameManager>.Instance.DispFailed(false);
					if(onEnd != null){
						onEnd();
					}
				}
			}
		}
	}
}
