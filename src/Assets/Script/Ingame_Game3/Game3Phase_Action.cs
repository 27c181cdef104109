/*
 * Runs game 3's play phase while Execute is called each frame. It ends when the witch is dead or
 * 60 seconds have passed, and it records the elapsed time as the clear time. It starts a time-up
 * warning 5 seconds before the end and lets the owner spawn minions by elapsed time. Each new tap
 * moves the player and, outside the cool-down, attacks. An attack is either the special, when any
 * extra check holds, or owner.AttackMultihit shots of which only the first deals damage. Terminate
 * calls the end callback once per start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Teldavik
{
	namespace Ingame_Game3
	{
		public class Game3Phase_Action : GamePhase
		{

			//オーナー
			private Game3 owner;

			//実行制御
			private bool doExec;
			//終了通知
			private UnityEngine.Events.UnityAction onEnd;

			//動作
			private bool execute;

			//制限時間
			private const float TIME_LIMIT = 60.0f;
			//タイムアップ演出の開始(残り秒)
			private const float TIME_UP_WARN = 5.0f;
			//クリアタイムの上限
			private const float CLEAR_TIME_MAX = 59.99f;
			//攻撃モーションの時間
			private const float ATTACK_MOTION_TIME = 0.4f;
			//多段ショットのずらし幅
			private const float MULTI_OFFSET = 30.0f;

			//経過時間
			private float timePass;

			//時間切れ演出
			private bool timeupSw;

			//クールタイム
			private float coolTimer;

			//攻撃モーション
			private float motionTimer;

			//前フレームのタッチ状態
			private bool touchOld;


			/// <summary>
			/// 初期化
			/// </summary>
			public Game3Phase_Action()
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
				// Entering Game3_Action restarts the phase. Any other phase stops it only while it
				// runs, so repeated notices do nothing.
				if(_phase == Phase.Game3_Action){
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
				//マジョを倒したら終了
				if(!owner.IsWitchLive()){
					Terminate();
					return;
				}

				//クリアタイム加算
				timePass += Time.deltaTime;
				// Capped so that the recorded clear time never reaches 60.00.
				owner.SetClearTime(Mathf.Min(timePass,CLEAR_TIME_MAX));

				//時間切れで終了
				if(timePass >= TIME_LIMIT){
					Terminate();
					return;
				}
				// timeupSw makes the warning start only once, from 55 seconds on.
				if(timePass >= TIME_LIMIT - TIME_UP_WARN && !timeupSw){
					timeupSw = true;
					GameManager.Instance.StartTimeUpGame
					(
						() => {
						}
					);
				}

				//雑魚の発生
				owner.MinionGenerator(timePass);

				//攻撃モーションが終わったら待機に戻す
				if(motionTimer > 0.0f){
					motionTimer -= Time.deltaTime;
					if(motionTimer <= 0.0f){
						owner.SetAnime("stand",true,true);
					}
				}

				//タップした瞬間だけ攻撃
				coolTimer -= Time.deltaTime;
				bool touch = InputManager.Instance.IsTouchDown;
				// An attack fires only on the frame the touch goes from up to down, and not while
				// the menu is shown.
				if(touch && !touchOld && !GameManager.Instance.IsDispMenu()){
					Attack(InputManager.Instance.LastTouchPos);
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

				timePass = 0.0f;
				timeupSw = false;
				coolTimer = 0.0f;
				motionTimer = 0.0f;
				//押しっぱなしはタップとみなさない
				touchOld = InputManager.Instance.IsTouchDown;

				owner.SetClearTime(0.0f);
				owner.InitMinionGenerator();
			}
			/// <summary>
			/// 終了処理
			/// </summary>
			private void Terminate()
			{
				if(doExec){
					doExec = false;
					execute = false;
					//倒したらタイムアップ演出を消す
					if(!owner.IsWitchLive()){
						GameManager.Instance.DispTimeUpGame3(false);
					}
					if(onEnd != null){
						onEnd();
					}
				}
			}
			/// <summary>
			/// タップ位置へ移動して攻撃
			/// </summary>
			/// <param name="_pos">タップ位置(ワールド座標)</param>
			private void Attack(Vector2 _pos)
			{
				owner.Dispindicator(false);
				owner.SetAttackPosition(new Vector3(_pos.x,_pos.y,0.0f));

				//クールタイム中は移動のみ
				if(coolTimer > 0.0f){
					return;
				}
				coolTimer = owner.GetCharactorCoolTime();

				owner.PlayAttackSe();
				owner.SetAnime("attack",false,true);
				motionTimer = ATTACK_MOTION_TIME;

				//エクストラ条件を満たしていれば必殺技でマジョを倒す
				if(IsExtra()){
					Special();
					return;
				}

				//ショット生成(2発目以降は見た目だけ)
				bool arrow = owner.IsArrowType();
				int multi = owner.AttackMultihit();
				for(int i = 0; i < multi; i++){
					Game3Arrow shot = owner.CreateArrow(arrow,i > 0);
					// Each extra shot is offset MULTI_OFFSET per index to the left and up: i 2
					// sits 60 left of and 60 above the first shot.
					if(i > 0){
						shot.transform.position += new Vector3(-MULTI_OFFSET * i,MULTI_OFFSET * i,0.0f);
					}
				}
			}
			/// <summary>
			/// エクストラ判定
			/// </summary>
			private bool IsExtra()
			{
				return owner.CheckExtraMadoka() || owner.CheckExtraHomura() || owner.CheckExtraIroha()
					|| owner.CheckExtraKyoko() || owner.CheckExtraSana();
			}
			/// <summary>
			/// 必殺技：マジョを一撃で倒す
			/// </summary>
			private void Special()
			{
				// Damage equal to the remaining health takes hp to exactly zero, so
				// Game3Enemy.Damage returns before any counter shot.
				Game3Enemy witch = owner.GetEnemyList()[0];
				GameObject effect = owner.CreateEffect(0);
				if(effect){
					effect.transform.position = witch.MyTransform.position;
				}
				witch.Damage(witch.GetHp());
			}
		}
	}
}
