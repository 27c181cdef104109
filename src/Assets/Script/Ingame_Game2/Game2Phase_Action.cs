/*
 * Runs the timed spin-and-throw phase. Each frame it feeds input through owner.InputAction and
 * advances a throw angle that cycles from 0 to 1 every second. After the first swipe it swaps a
 * spin effect and sound to match the power level. When the time limit runs out or InputAction
 * reports time up, it passes power and angle to the owner through SetThrowParam, starts the throw
 * animation when power is at least 0.01, and calls onEnd once through Terminate.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Teldavik
{
	namespace Ingame_Game2
	{
		public class Game2Phase_Action : GamePhase
		{

			//オーナー
			private Game2 owner;

			//実行制御
			private bool doExec;
			//終了通知
			private UnityEngine.Events.UnityAction onEnd;

			//動作
			private bool execute;

			private SE[] se = new SE[]{SE.SPIN1,SE.SPIN2,SE.SPIN3,SE.SPIN4};

			private float timePass;

			//入力制限時間
			private float timelimit;

			//時間切れ
			private bool timeupSw;

			//パワーレベル
			private float powerLevel;
			//投げる角度
			private float throwAngle;

			//初回の入力フラグ
			private bool firstMove;

			//スクロール
			private Game2Scroll scroll;
			private float scrollX;

			/// <summary>
			/// エフェクト管理
			/// </summary>
			private GameObject effect;
			private int effectState;


			/// <summary>
			/// 初期化
			/// </summary>
			public Game2Phase_Action()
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
				if(_phase == Phase.Game2_Action){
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
				bool timeup = false;

				//インプットデータを更新
				timeup = owner.InputAction();
				//制限時間内なら継続
				timelimit-=Time.deltaTime;
				timePass += Time.deltaTime;
				//投げる角度を加算
				throwAngle = (throwAngle + Time.deltaTime) % 1.0f;
				owner.SetThrowAngle(throwAngle);

				if(!firstMove)
				{
					if(owner.game2Input.IsInputStart())
					{
						//初回の入力を受けたら
						firstMove = true;
						//ハンマーアニメ開始
						owner.SetAnime("hammer_spin",true,false);
						// OkSenpai is set only if the first swipe came at least 2 s into the phase
						// with that character index selected.
						if(timePass >= 2.0f && SaveData.Instance.SelectCharacterIndex == (int)CharaNo.SENPAI)
						{
							owner.OkSenpai = true;
						}
					}
				}else if(!timeup && timelimit > 0.0f)
				{
					//エフェクト変化
					ChangeEffect(owner.GetPowerLevel());
				}
				if(timelimit <= 0.0f || timeup)
				{
					powerLevel = owner.GetPowerLevel();
					if(firstMove)
					{
						// Any player who swiped gets at least 0.05, so only a round with no input
						// can fall below the 0.01 throw threshold.
						powerLevel = (powerLevel < 0.05f)? 0.05f : powerLevel;
					}
					if(powerLevel >= 0.01f)
					{
						if(powerLevel > 0.999f && throwAngle >= 0.49f && throwAngle <= 0.51f && SaveData.Instance.SelectCharacterIndex == (int)CharaNo.YACHIYO)
						{
							owner.OkYachiyo = true;
							powerLevel = 1.0f;
							throwAngle = 1.0f;
						}
						owner.SetThrowParam(powerLevel,throwAngle);
						owner.UIClear();
						owner.SetAnime("hammer_throw",false,true);
						AudioManager.Instance.PlaySE(SE.HAM_THROW);
						GameManager.Instance.DispTimeUpGame2(false);
					}else{
						owner.SetThrowParam(powerLevel,throwAngle);
					}

					Terminate();
				}else{
					// timeupSw makes the time-up warning start only once, when five seconds or
					// less remain.
					if(timelimit <= 5.0f && !timeupSw){
						timeupSw = true;
						GameManager.Instance.StartTimeUpGame
						(
							() => {
							}
						);
					}
				}
			}


			/// <summary>
			/// 初期化
			/// </summary>
			private void Initialize()
			{
				doExec = true;
				execute = true;

				timelimit = owner.actionTime;
				timeupSw = false;
				timePass = 0.0f;
				firstMove = false;
				//スクロール値の初期化
				scroll = owner.GetGame2Scroll();
				scrollX = Game2Scroll.STARTPOSX;
				scroll.scrollPosition.x = scrollX;
				scroll.scrollPosition.y = Game2Scroll.STARTPOSY;
				//投げ角度を残す
				throwAngle = owner.GetThrowAngle();

				effect = null;
			}
			/// <summary>
			/// 終了処理
			/// </summary>
			private void Terminate()
			{
				if(doExec){
					//エフェクトを消す
					DestroyEffect();

					doExec = false;
					execute = false;
					if(onEnd != null){
						onEnd();
					}
				}
			}
			/// <summary>
			/// エフェクト変化
			/// </summary>
			/// <returns>ステート</returns>
			/// <param name="_level">パワーレベル</param>
			private int  ChangeEffect(float _level)
			{
				//レベル
				int level = (int)(_level*99)/25;

				// The power level maps to a state 0..3 that indexes se. For example, 0.5 gives
				// (int)49.5 = 49 and 49 / 25 = 1, while 1.0 gives 99 / 25 = 3. The effect is
				// rebuilt only when the state changes or no effect exists.
				if(level == effectState && effect != null)
				{
					return effectState;
				}
				//固定エフェクトを消す
				DestroyEffect();
				//ステートを覚える
				effectState = level;

				AudioManager.Instance.PlaySE(se[effectState]);
				//エフェクト作る
				effect = owner.CreateEffect(effectState);
				return effectState;
			}
			/// <summary>
			/// エフェクトを消す
			/// </summary>
			private void DestroyEffect()
			{
				//固定エフェクトを消す
				if(effect){
					GameObject.Destroy(effect);
				}
				// The sound for the current state must be stopped before effectState is reset to
				// 0.
				AudioManager.Instance.StopSE(se[effectState]);
				effect = null;
				effectState = 0;
			}
		}
	}
}
