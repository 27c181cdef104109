/*
 * Plays out a throw. Initialize records the score, then either flies the hammer (areas 1 to 3) or
 * goes straight to the area's cut-scene. While flying, HammerFly applies gravity to a velocity
 * each frame, moves the hammer and the background scroll, and reports done once passTime exceeds
 * owner.cameraChaseTime. When the event's PlayableDirector stops, a 3 s result display follows,
 * ending on timeout or touch; Terminate then tears down the event and canon and calls onEnd once.
 * With CharaNo.SENPAI selected, the hammer stays hidden until preWait elapses and a canon is
 * created.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;

namespace Teldavik
{
	namespace Ingame_Game2
	{
		public class Game2Phase_ExThrow : GamePhase
		{

			//オーナー
			private Game2 owner;

			//実行制御
			private bool doExec;
			//終了通知
			private UnityEngine.Events.UnityAction onEnd;

			//動作
			private bool execute;

			//ハンマートランスフォーム
			private Transform hammerTransform;
			//スクロール
			private Game2Scroll scroll;

			//ハンマー座標
			private Vector3 hammerPosition;

			private Vector3 localPos;

			//ハンマーの回転
			private Vector3 hammerAngle = Vector3.zero;

			//速度
			private Vector3 Velocity;

			//スクロールカウンタ
			private float scrollX,scrollY;
			//ハンマーカウンタ
			private float hammerOffsetX;
			//飛距離
			private float distance;

			//投げの状態
			private int throwArea;

			//投げ再生判定
			private bool useThrow;
			//経過時間
			private float passTime;

			//場面転換処理管理
			private GameObject eventGameObject;
			private PlayableDirector director;
			private bool eventEnd;

			//結果表示時間
			private float timer;

			//演出前の待ち時間
			private float preWait;

			//まどかロケットかどうか
			private bool isMadoCanon;

			/// <summary>
			/// 初期化
			/// </summary>
			public Game2Phase_ExThrow()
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
				if(_phase == Phase.Game2_ExThrow){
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

				//演出終了後の処理
				if(timer > 0.0f){
					timer -= Time.deltaTime;
					if(timer <= 0.0f || SingletonBehaviourBase<InputManager>.Instance.IsTouchDown)
					{
						owner.BGdisp(true);
						Terminate();
					}
					return;
				}

				//投げ演出再生
				if(useThrow){
					// HammerFly returns true once the chase time has passed. SetupEventPrefab then
					// starts the area's event; areas 0 and 1 hook no director.
					if(HammerFly())
					{
						HammerSetup(false);
						SetupEventPrefab();
						useThrow = false;
					}
				}else{
					if(eventEnd){
						// eventEnd is set by OnEventDirectorEnd. Setting timer here moves Execute
						// into the result-display branch on the next frame.
						timer = 3.0f;
					}
				}
			}

			/// <summary>
			/// ハンマー飛行
			/// </summary>
			/// <returns><c>true</c> 終了 <c>false</c> 継続.</returns>
			private bool HammerFly()
			{
				//ロケットの前ボタン押したら（演出スキップ）
				if(isMadoCanon && preWait > 0.0f)
				{
					// While preWait counts down the flight is frozen. On the frame it reaches
					// zero, the canon is created and the hammer is shown.
					preWait -= Time.deltaTime;
					if(isMadoCanon && preWait <= 0.0f)
					{
						owner.CreateMadoCanon();
						HammerSetup(true);
					}
					return false;
				}

				//経過時間加算
				passTime += Time.deltaTime;

				//重力
				Velocity.y += -0.98f * owner.GRAVITY_RATE * Time.deltaTime;
				//カメラ追従時間の8割を過ぎたらX方向の流れを開始
				bool driftStarted = passTime > owner.cameraChaseTime * 0.8f;
				// After 80% of the chase time, hammerOffsetX grows by -32 per second and is added
				// to localPos.x every frame, so the sideways drift accelerates.
				hammerOffsetX += -((driftStarted)?1.0f:0.0f) * Time.deltaTime * 32.0f;

				// 速度は60fpsでの1フレームの移動量
				Vector3 move = Velocity * (Time.deltaTime * 60.0f);
				hammerPosition.x += move.x;
				hammerPosition.y += move.y;

				// The shown height is clamped between GROUND_LEVEL and 100 above the recorded
				// start position. Above 100, the background scroll follows instead, by -(y - 100).
				Vector3 localp = localPos;
				//ハンマー高さは100で頭打ち
				if(hammerPosition.y >= 100.0f)
				{
					localp.y = localPos.y + 100.0f;
				}else if(hammerPosition.y < Game2.GROUND_LEVEL)
				{
					localp.y = localPos.y + Game2.GROUND_LEVEL;
				}else{
					localp.y = localPos.y + hammerPosition.y;
				}
				localPos.x += hammerOffsetX;
				localp.x = localPos.x;
				hammerTransform.localPosition = localp;

				//スクロールX座標
				scrollX += -move.x;
				//重力が付加された状態ではスクロールしない
				if(Velocity.y >= 0.0f)
				{
					scrollY += -move.y;
				}

				scroll.scrollPosition.x = scrollX;
				//ハンマー高さが100を超えたら追従してスクロールしていく
				if(hammerPosition.y > 100.0f)
				{
					scroll.scrollPosition.y = -(hammerPosition.y - 100.0f);
				}else{
					scroll.scrollPosition.y = 0.0f;
				}
				//飛距離更新
				distance += move.x;

				CalcHammerRotate();

				// Hitting the ground plays the area's landing sound, pins the hammer and
				// terminates the phase from inside the flight step.
				if(hammerPosition.y <= Game2.GROUND_LEVEL){
					switch(owner.GetThrowArea())
					{
					case 0:
					case 1:
						AudioManager.Instance.PlaySE(SE.HAM_LAND1);
						break;
					case 2:
						AudioManager.Instance.PlaySE(SE.HAM_LAND2);
						break;
					case 3:
						AudioManager.Instance.PlaySE(SE.HAM_LAND3);
						break;
					case 4:
						AudioManager.Instance.PlaySE(SE.HAM_LAND4);
						break;
					}
					//地面に下がったら止まる
					localPos.y = Game2.GROUND_LEVEL;
					hammerTransform.localPosition = localPos;
					Terminate();
					Debug.Log("distance="+distance);
					Debug.Log(owner.CalcThrowLength(distance)+"m");
				}

				return (passTime > owner.cameraChaseTime);
			}

			/// <summary>
			/// 初期化
			/// </summary>
			private void Initialize()
			{
				doExec = true;
				execute = true;

				distance = 0.0f;
				throwArea = owner.GetThrowArea();
				passTime = 0.0f;
				hammerOffsetX = 0.0f;
				eventEnd = false;
				director = null;
				timer = 0.0f;

				//場面を取得
				int area = owner.GetThrowArea();
				//パワーを取得
				float power = owner.GetThrowPower();
				//距離の計算
				float dist = owner.CalcThrowLength(power);
				//スコア計算
				owner.SetLastScore(owner.CalcScore());
				//マドカロケットかどうか
				isMadoCanon = (SaveData.Instance.SelectCharacterIndex == (int)CharaNo.SENPAI);
				//投げ演出するかどうかを判定
				if(IsThrow()){
					useThrow = true;
					// HammerSetup must run before ThrowSetup, which reads
					// hammerTransform.localPosition as the flight origin.
					HammerSetup(true);
					ThrowSetup();
					hammerTransform.gameObject.SetActive(!isMadoCanon);
				}else{
					useThrow = false;
					HammerSetup(false);
					//場面転換演出
					SetupEventPrefab();
				}

				preWait = owner.preWait;

				CalcHammerRotate();
			}
			/// <summary>
			/// ハンマーの角度を方向に合わせる
			/// </summary>
			private void CalcHammerRotate()
			{
				//ハンマーの移動量が0なら角度は算出しない
				if(Velocity.sqrMagnitude <= 0.0f){
					// A zero velocity keeps the previous angle. Otherwise the angle is atan2(vy,
					// -vx), negated: velocity (-1, 0) gives 0 degrees and (-1, 1) gives -45.
					return;
				}
				//ハンマーの進行方向からハンマーの回転角度を算出
				float radian = Mathf.Atan2(Velocity.y,-Velocity.x);
				//ハンマーの向きをそのまま角度にあてはめればよい
				//ただしラジアンなので度数法になるよう変換しなければならない
				hammerAngle.z = -(Mathf.Rad2Deg * radian);
				//算出された角度を反映
				hammerTransform.localEulerAngles = hammerAngle;
			}
			/// <summary>
			/// 終了処理
			/// </summary>
			private void Terminate()
			{
				// doExec keeps the teardown and onEnd to a single run, even when HammerFly has
				// already terminated before a phase change arrives.
				if(doExec){
					//イベントを終了
					owner.TerminateEvent();
					eventGameObject = null;
					director = null;
					hammerTransform = null;
					owner.DestroyCanon();
					doExec = false;
					execute = false;
					if(onEnd != null){
						onEnd();
					}
				}
			}
			/// <summary>
			/// ハンマー設定
			/// </summary>
			private void HammerSetup(bool _dispSw)
			{
				//ハンマーを取得
				hammerTransform = owner.GetHammer();
				//表示切替
				hammerTransform.gameObject.SetActive(_dispSw);
			}
			/// <summary>
			/// 投げ演出準備
			/// </summary>
			private void ThrowSetup()
			{
				//ハンマー
				hammerPosition = Vector3.zero;
				//スクロール設定
				scroll = owner.GetGame2Scroll();
				scrollX = Game2Scroll.STARTPOSX;
				scroll.scrollPosition.x = scrollX;
				scroll.scrollPosition.y = scrollY = Game2Scroll.STARTPOSY;

				//投げる角度と速度を計算
				float power = 1.0f;
				float angle = 1.0f;

				//シーンロードでの位置を記録
				localPos = hammerTransform.localPosition;

				//初速の設定
				Velocity = Vector3.zero;
				//積み上げる値を計算
				float angleRange = Mathf.Abs(Game2.ANGLE_HIGH - Game2.ANGLE_LOW);
				//0-1をそれぞれの角度にもっていく
				float throwDeg = angle * angleRange + Game2.ANGLE_LOW;
				// With power and angle both 1, throwDeg is ANGLE_LOW plus the absolute range,
				// which equals ANGLE_HIGH when that is the larger bound. The signs give a leftward
				// x and an upward y: at 45 degrees with a POWER_RATE of 10, Velocity is about
				// (-7.07, 7.07).
				Velocity.x = Mathf.Cos(Mathf.Deg2Rad * throwDeg) * (-power * owner.POWER_RATE);
				Velocity.y = -Mathf.Sin(Mathf.Deg2Rad * throwDeg) * (-power * owner.POWER_RATE);
				Debug.Log("angle:"+throwDeg);
			}
			/// <summary>
			/// スクロールをクリア
			/// </summary>
			private void ScrollClear()
			{
				// Relies on scroll having been fetched earlier by ThrowSetup.
				scroll.scrollPosition.x = Game2Scroll.STARTPOSX;
				scroll.scrollPosition.y = Game2Scroll.STARTPOSY;
			}
			/// <summary>
			/// 投げ演出中かどうか
			/// </summary>
			private bool IsThrow()
			{
				//投げ演出するかどうか
				bool isThrow = false;
				// Areas 1, 2 and 3 fly the hammer; 4 and any other value skip straight to the
				// event.
				switch(throwArea)
				{
				case 1:
				case 2:
					isThrow = true;
					break;
				case 3:
					isThrow = true;
					break;
				case 4:
					break;
				}
				return isThrow;
			}
			/// <summary>
			/// イベントプレハブ設定
			/// </summary>
			private bool SetupEventPrefab()
			{
				//オーバーキルコール
				bool kill = false;
				//カメラ用イベント
				switch(throwArea)
				{
				// Areas 2 to 4 create an event, fetch its director and hide the background. Areas
				// 0 and 1 create nothing and return true.
				case 0:
				case 1:
						kill = true;
					break;
				case 2:
				case 3:
				case 4:
					eventGameObject = owner.CreateEvent(throwArea);
					director = owner.GetEventDirector();
					owner.BGdisp(false);
					break;
				}
				if(director)
				{
					director.stopped += OnEventDirectorEnd;
				}
				return kill;
			}
			/// <summary>
			/// 場面転換演出を終了
			/// </summary>
			private void OnEventDirectorEnd(PlayableDirector _director)
			{
				eventEnd = true;
				// Unsubscribing keeps the handler from firing again if the same director stops
				// later.
				_director.stopped -= OnEventDirectorEnd;
			}
		}
	}
}
