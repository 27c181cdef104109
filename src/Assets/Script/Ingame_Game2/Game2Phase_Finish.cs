/*
 * Shows the final score and unlocks characters in two timed stages. Initialize hides the UI root
 * and hammer, resets the scroll, and displays the score, distance and finish banner. The first
 * stage waits 7 s or a touch, sets unlock flags and asks PopWindowManager to check for newly
 * opened characters. Its callback arms a second 3 s stage that ends on timeout or touch and calls
 * Terminate, which hides the displays and invokes onEnd once.
 */
using UnityEngine;
using UnityEngine.Events;
using Teldavik;
using Teldavik.Ingame_Game2;

namespace Teldavik
{
	namespace Ingame_Game2
	{
		public class Game2Phase_Finish : GamePhase
		{

			//オーナー
			private Game2 owner;

			//実行制御
			private bool doExec;
			//終了通知
			private UnityEngine.Events.UnityAction onEnd;

			//動作
			private bool execute;
			private Game2Scroll scroll;

			//結果表示時間
			private float timer = 2.0f;
			//退場フラグ
			private bool exitFlag;
			//終了遅延
			private bool isBlocking;
			private float blockTimer;
			//遅延投下回数
			private int blockCount;
			private Transform hammerTransform;


			/// <summary>
			/// 初期化
			/// </summary>
			public Game2Phase_Finish()
			{
				execute = false;
				timer = 2.0f;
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
				if(_phase == Phase.Game2_Finish){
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
				//ボタンで終了遅延をさせる
				if(blockCount == 0)
				{
					//ボタンを押すと終了できる
					blockTimer -= Time.deltaTime;
					// blockCount becomes 1 at once, so the unlock block runs a single time. Until
					// CheckCharaCallBack sets isBlocking, Execute does nothing.
					if(blockTimer <= 0.0f || SingletonBehaviourBase<InputManager>.Instance.IsTouchDown)
					{
						blockCount++;
						blockTimer = 0.0f;


						//キャラクター解放
						int index = SaveData.Instance.SelectCharacterIndex;
						if(index == (int)CharaNo.SAYAKA)
						{
							CharacterUnlockManager.Instance.SetUnlockFlag(CharacterUnlockManager.UnlockType.Game1ScoreShare);
						}
						if(index == (int)CharaNo.MAMI)
						{
							CharacterUnlockManager.Instance.SetUnlockFlag(CharacterUnlockManager.UnlockType.Game2ScoreShare);
						}
						if(index == (int)CharaNo.KYOKO)
						{
							CharacterUnlockManager.Instance.SetUnlockFlag(CharacterUnlockManager.UnlockType.Game3ScoreShare);
						}
						if(index == (int)CharaNo.MADOKA)
						{
							CharacterUnlockManager.Instance.SetUnlockFlag(CharacterUnlockManager.UnlockType.GoldenShare);
						}
						// Game2Clear is set on every finish whatever character is selected; the
						// other flags depend on the selected index.
						CharacterUnlockManager.Instance.SetUnlockFlag(CharacterUnlockManager.UnlockType.Game2Clear);

						//ハイスコアならキャラ解放
						if(owner.CalcScore() >= (300000000 + 3000 + 0))
						{
							// The comparison is >=, so a score exactly at the threshold also
							// unlocks.
							CharacterUnlockManager.Instance.SetUnlockFlag(CharacterUnlockManager.UnlockType.Game2HighScore);
						}

						//レアキャラ出現
						SingletonBehaviourBase<PopWindowManager>.Instance.CheckOpenChara(CheckCharaCallBack);

					}
				}else if(isBlocking)
				{
					//ボタンか時間で終了
					blockTimer -= Time.deltaTime;
					// The callback reset blockTimer to 3, so this stage lasts at most 3 s.
					if(blockTimer <= 0.0f || SingletonBehaviourBase<InputManager>.Instance.IsTouchDown)
					{
						Terminate();
					}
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
				exitFlag = false;
				owner.UIrootDisp(false);
				// 7 s is the longest the player waits before the unlock checks run.
				blockTimer = 7.0f;
				blockCount = 0;
				isBlocking = false;

				SetStartPos();

				hammerTransform = owner.GetHammer();
				//ハンマー隠す
				hammerTransform.gameObject.SetActive(false);
			}
			private void SetStartPos()
			{
				//スクロール設定
				scroll = owner.GetGame2Scroll();
				scroll.scrollPosition.x = Game2Scroll.STARTPOSX;
				scroll.scrollPosition.y = Game2Scroll.STARTPOSY;
				//アニメを切り替える
				owner.SetAnime("win",true,true);
				//スコアと飛距離を表示
				SingletonBehaviourBase<GameManager>.Instance.SetGame2Score(owner.GetLastScore());
				SingletonBehaviourBase<GameManager>.Instance.DispDistance(true);
				SingletonBehaviourBase<GameManager>.Instance.DispFinish(true);
			}
			/// <summary>
			/// 終了処理
			/// </summary>
			private void Terminate()
			{
				if(doExec){
					doExec = false;
					execute = false;
					//飛距離非表示
					SingletonBehaviourBase<GameManager>.Instance.DispDistance(false);
					SingletonBehaviourBase<GameManager>.Instance.DispFinish(false);

					hammerTransform = null;

					if(onEnd != null){
						onEnd();
					}
				}
			}
			//アンロック判定が完了
			private void CheckCharaCallBack()
			{
				//コールバック初期化
				SingletonBehaviourBase<PopWindowManager>.Instance.ClearCallBack();
				//タイマー設定
				blockTimer = 3.0f;
				//押しっぱなし防止
				isBlocking = true;
			}

		}
	}
}
