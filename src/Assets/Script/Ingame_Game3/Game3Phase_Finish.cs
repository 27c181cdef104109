using UnityEngine;
using UnityEngine.Events;

namespace Teldavik
{
	namespace Ingame_Game3
	{
		/// <summary>
		/// Result phase. Shows clear time, sets unlock flags, waits for the character popup, then
		/// ends on a time limit or a tap.
		/// </summary>
		public class Game3Phase_Finish : GamePhase
		{

			//オーナー
			private Game3 owner;

			//実行制御
			private bool doExec;
			//終了通知
			private UnityEngine.Events.UnityAction onEnd;

			//動作
			private bool execute;

			//終了遅延
			private bool isBlocking;
			private float blockTimer;
			//遅延投下回数
			private int blockCount;
			//前フレームのタッチ状態
			private bool touchOld;


			/// <summary>
			/// 初期化
			/// </summary>
			public Game3Phase_Finish()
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
				if(_phase == Phase.Game3_Finish){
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
				//タップした瞬間
				bool touch = SingletonBehaviourBase<InputManager>.Instance.IsTouchDown;
				// Only a new press counts, not a held touch.
				bool tap = touch && !touchOld;
				touchOld = touch;

				//ボタンで終了遅延をさせる
				if(blockCount == 0)
				{
					//ボタンを押すと終了できる
					blockTimer -= Time.deltaTime;
					// Stage one lasts up to 7 seconds or until a tap; blockCount makes the flags
					// run once.
					if(blockTimer <= 0.0f || tap)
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
						CharacterUnlockManager.Instance.SetUnlockFlag(CharacterUnlockManager.UnlockType.Game3Clear);

						//ハイスコアならキャラ解放
						if(owner.GetClearTime() < CharacterUnlockManager.CharacterUnlockBorderScoreGame3)
						{
							CharacterUnlockManager.Instance.SetUnlockFlag(CharacterUnlockManager.UnlockType.Game3HighScore);
						}

						//レアキャラ出現
						SingletonBehaviourBase<PopWindowManager>.Instance.CheckOpenChara(CheckCharaCallBack);
					}
				}else if(isBlocking)
				{
					//ボタンか時間で終了
					blockTimer -= Time.deltaTime;
					// Stage two starts after the popup callback and lasts 2 seconds or until a new
					// tap.
					if(blockTimer <= 0.0f || tap)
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
				owner.UIrootDisp(false);
				owner.Dispindicator(false);
				blockTimer = 7.0f;
				blockCount = 0;
				isBlocking = false;
				// Seeded from the current state, so a touch held over from the last phase is not
				// read as a tap.
				touchOld = SingletonBehaviourBase<InputManager>.Instance.IsTouchDown;

				//マジョが倒れる
				SingletonBehaviourBase<AudioManager>.Instance.PlaySE(SE.POLE_FALL);
				owner.EnemyOff();

				//アニメを切り替える
				owner.PlayerPositionCenter();
				owner.SetAnime("win",true,true);
				//クリアタイムを表示(スコアはOnActionActionで設定済み)
				SingletonBehaviourBase<GameManager>.Instance.DispTime(true);
			}
			/// <summary>
			/// 終了処理
			/// </summary>
			private void Terminate()
			{
				if(doExec){
					doExec = false;
					execute = false;
					//タイム非表示
					SingletonBehaviourBase<GameManager>.Instance.DispTime(false);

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
				blockTimer = 2.0f;
				//押しっぱなし防止
				isBlocking = true;
			}

		}
	}
}
