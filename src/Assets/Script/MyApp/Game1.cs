/*
 * Runs a tap-to-run race screen as a GameMode state machine driven by Update. Initialize builds
 * the player and resets all state, then a countdown callback switches to RUN. Each RUN frame
 * recomputes zone speed, run speed, field scroll, player, sounds, enemy, mobs, meter, captions and
 * score in that order, because later steps read what earlier ones set. Taps in OnClickRunButton
 * raise zoneSpeed, which decays over time and maps through zoneThreshold to a RunZone and a 0–1
 * gauge. Passing goalDist leads through the GOAL modes to ResultView; being caught by the enemy
 * leads there through the OVER modes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ゲーム1画面クラス
/// </summary>
public class Game1 : GameBase
{
	//--------------------------------------------------
	//定数
	//--------------------------------------------------
	private const float CharaPosX 		= 0.0f;
	private const float CharaPosY 		=-220.0f;
	private const float CountDownTime 	= 5.0f;
	private const int CountDisplay 		= 3;
	private const float RunLerpRate		= 0.3f;
	/// <summary>
	/// Width of one repeating track tile; UpdateField places the tiles by fieldPos modulo this
	/// width.
	/// </summary>
	private const float FieldSize		= 2667f;
	private const float StartPos		= 190f;
	/// <summary>
	/// Leftward player offset at full gauge: playerPos = -gauge*50, so gauge 1 gives -50.
	/// </summary>
	private const float PlayerRange		= 50f;
	/// <summary>
	/// Seconds after the countdown during which one character's first tap can start turbo, checked
	/// as turboTimer &gt; 0.
	/// </summary>
	private const float TurboTime		= 0.1f;
	private const float StepTime1		= 0.3f;
	private const float StepTime2		= 0.2f;
	private const float PowerDownStart	= 0.25f;
	private const float OverResultTime	= 5f;
	private const float DispOverCaption	= 0.25f;
	/// <summary>
	/// Stride of enemyRunSpeed per enemy: entries enemyIndex*10 to enemyIndex*10+9, where step 0 is
	/// used while tumbling and steps 1–9 come from the gauge.
	/// </summary>
	private const int EnemyRunSpeedLength	= 10;
	private const float SkillSeTime	= 1f;

	//--------------------------------------------------
	//列挙
	//--------------------------------------------------
	public enum GameMode
	{
		START,
		RUN,
		GOAL,
		CHARA,
		GOAL_RESULT1,
		GOAL_RESULT2,
		OVER,
		OVER_RESULT1,
		OVER_RESULT,
		EXIT,
	}

	public enum RunZone
	{
		/// <summary>
		/// Zone values double as indices: UpdateZoneSpeed casts a zoneThreshold index to a RunZone
		/// and DisplayCaption shows captionsA[(int)runZone]; START is -1, so no caption or
		/// threshold matches it.
		/// </summary>
		START = -1,
		TUMBLE,
		DASH1,
		DASH2,
		SPECIAL,
		MAX,
	}

	//--------------------------------------------------
	//設定項目用
	//--------------------------------------------------
	[SerializeField] private float goalDist;
	/// <summary>
	/// Treated as ascending zoneSpeed bounds: the first entry at or above zoneSpeed picks the zone
	/// by index, entry 0 is the gauge minimum, and the last entry is both the gauge maximum and the
	/// cap on zoneSpeed.
	/// </summary>
	[SerializeField] private float[] zoneThreshold;
	/// <summary>
	/// This and the other per-character arrays below are indexed by
	/// SaveData.Instance.SelectCharacterIndex; the Max variants apply once isMaxSpeed1st is set.
	/// </summary>
	[SerializeField] private float[] zoneUpSpeed;
	[SerializeField] private float[] zoneUpSpeedMax;
	[SerializeField] private float[] zoneDownSpeed;
	[SerializeField] private float[] zoneDownSpeedMax;
	[SerializeField] private float[] runSpeedMin;
	[SerializeField] private float[] runSpeedMax;
	[SerializeField] private float[] runSpeedSpecial;
	[SerializeField] private float[] runSpeedTurbo;
	[SerializeField] private float tumbleTime;
	[SerializeField] private float enemyStartPos;
	[SerializeField] private float enemyEndPos;
	/// <summary>
	/// The enemy catches the player when enemyPos falls below playerPos plus this distance.
	/// </summary>
	[SerializeField] private float enemyCatchDist;
	/// <summary>
	/// When enemyPos comes within playerPos plus this distance, the appearance jingle plays once.
	/// </summary>
	[SerializeField] private float EnemyAppearDist;
	[SerializeField] private float[] enemyRunSpeed;
	[SerializeField] private float[] playerRunSpeedRate;
	[SerializeField] private float[] playerStaminaRate;
	[SerializeField] private float[] playerRestartRate;
	[SerializeField] private float initPlayerStamina;
	[SerializeField] private float consumeStamina;
	[SerializeField] private float recoverStamina;
	[SerializeField] private float powerRate;
	[SerializeField] private Image meterPlus;
	[SerializeField] private Image meterPlusRed;
	[SerializeField] private Image meterMinus;
	[SerializeField] private GameObject[] captionsA;
	[SerializeField] private GameObject buttonOver;
	[SerializeField] private Image[] hiScore;
	[SerializeField] private Image[] myScore;
	[SerializeField] private GameObject maxSpeedFX;
	[SerializeField] private GameObject UIRoot;
	[SerializeField] private Transform[] tracks;
	[SerializeField] private Transform startTrack;
	[SerializeField] private Transform goalTrack;
	[SerializeField] private ActorSweat sweatObj;
	[SerializeField] private GameObject overBg;
	[SerializeField] private GameObject[] overEnemy;
	[SerializeField] private GameObject resultOverBg;
	[SerializeField] private ActorChara[] enemies;
	[SerializeField] private ActorChara[] mobs;
	[SerializeField] private float mobSpeedMin;
	[SerializeField] private float mobSpeedMax;

	//--------------------------------------------------
	// フィールド
	//--------------------------------------------------
	private GameMode gameMode;
	private RunZone runZone;
	private RunZone runZoneOld;
	private float countDown;
	private int count;
	private ActorChara player;
	private float zoneSpeed;
	private float runSpeed;
	/// <summary>
	/// zoneSpeed normalized between the first and last thresholds; drives run speed, player offset,
	/// enemy speed step and the meters.
	/// </summary>
	private float gauge;
	/// <summary>
	/// Stamina scaled so it reads full at 80% of initPlayerStamina or more: 0.4 of initial gives
	/// 0.4*1.25 = 0.5.
	/// </summary>
	private float staminaGauge;
	private Vector2 lerpFrom;
	private Vector2 lerpTo;
	private float fieldPos;
	private float playerPos;
	private int enemyIndex;
	private float enemyPos;
	private float enemySpd;
	private float[] mobPos;
	private float[] mobSpd;
	private float tumbleTimer;
	private float recordTimer;
	private float gameTimer;
	private float turboTimer;
	private float stepTimer;
	private float playerStamina;
	private int flyingCnt;
	private float skillSeTimer;
	private bool isGameOver;
	private bool isGoal;
	private bool isTurbo;
	/// <summary>
	/// Set by taps during the countdown and by one character's mistimed taps; it blocks two of the
	/// turbo rules.
	/// </summary>
	private bool isFlying;
	private bool isOverHeat;
	private bool isAppearEnemy;
	/// <summary>
	/// Set when the zone first reaches SPECIAL; while set, leaving SPECIAL makes the player tumble
	/// and the Max rate arrays apply.
	/// </summary>
	private bool isMaxSpeed1st;
	
	//--------------------------------------------------
	// メソッド
	//--------------------------------------------------
	/// <summary>
	/// 初期化時のイベント（１回限り）
	/// </summary>
	public override void Initialize()
	{
		base.Initialize();

		//キャラクターの生成
		player = GameManager.Instance.CreateChara(true, MyTransform.parent, CharaPosX, CharaPosY, 0f);
		//汗オブジェクト初期化
		sweatObj.Initialize(player.MyTransform);

		gameMode = GameMode.START;
		runZone = RunZone.START;
		// MAX differs from START, so the first UpdatePlayer call sees a zone change.
		runZoneOld = RunZone.MAX;
		countDown = CountDownTime;
		count = 9999;
		zoneSpeed = 0f;
		runSpeed = 0f;
		gauge = 0f;
		staminaGauge = 1f;
		fieldPos = 0f;
		playerPos = 0f;
		enemyIndex = UnityEngine.Random.Range(0, enemies.Length);
		enemySpd = 0f;

		mobPos = new float[mobs.Length];
		// Mobs start 50 units apart (mobPos 50, 100, 150, …), so at fieldPos 0 their screen x is
		// -50, -100, -150.
		for(int i=0; i<mobPos.Length; i++) mobPos[i]=(i+1)*50;
		mobSpd = new float[mobs.Length];
		for(int i=0; i<mobSpd.Length; i++) mobSpd[i]=0;
		enemyPos = enemyStartPos;
		tumbleTimer = 0;
		recordTimer = 0;
		gameTimer = 0f;
		turboTimer = 0f;
		stepTimer = 0f;
		playerStamina = initPlayerStamina;
		flyingCnt = 0;
		skillSeTimer = 0f;
		isGameOver = false;
		isGoal = false;
		isTurbo = false;
		isFlying = false;
		isOverHeat = false;
		isAppearEnemy = false;
		isMaxSpeed1st = false;
		DispUI(true);
		DispOverBg(false);
		DispResultOverBg(false);
		DispEnemy(true);
		enemies[enemyIndex].ResetAni();
		DispMob(false);
		DisplayCaption(false);
		UpdateScore();
		meterPlus.gameObject.SetActive(true);
		meterPlusRed.gameObject.SetActive(false);
		UpdateField();
		UpdatePlayer();
		UpdateEnemy();
		UpdateMob();
		UpdateMeterArrow();

		// スタートアニメ
		player.SetSpineAniForced("run_start",true);
		// The countdown calls FinishedCountDown when done, and that is the only step here that
		// moves the mode out of START.
		GameManager.Instance.StartCountDown(FinishedCountDown);
	}

	/// <summary>
	/// カウントダウン終了時
	/// </summary>
	private void FinishedCountDown()
	{
		gameMode = GameMode.RUN;
		// OnClickRunButton checks turboTimer > 0 and Update lowers it every RUN frame, so the
		// turbo window lasts TurboTime seconds.
		turboTimer = TurboTime;
		StartDash1();
	}

	/// <summary>
	/// 終了時のイベント（１回限り）
	/// </summary>
	public override void Destroy()
	{
		base.Destroy();
		// Detach the sweat object first: Initialize parented it under the player, and destroying
		// the player GameObject would destroy its children too.
		sweatObj.MyTransform.parent = null;
		Destroy(player.MyGameObject);
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update ()
	{
		// モード別処理
		switch (gameMode)
		{
		// スタート中
		case GameMode.START:
			break;

		// キャラ選択中
		case GameMode.CHARA:
			// 変化なし
			break;

		// 走行中
		case GameMode.RUN:
			// Race time, capped at 99.99 s so the hundredths score stays within four digits
			// (9999).
			if((recordTimer += Time.deltaTime)>99.99f) recordTimer=99.99f;
			// ブーストタイマー 
			turboTimer -= Time.deltaTime;

			// Order matters: zone speed feeds gauge and run speed, run speed moves the field, and
			// the field can switch to GOAL before the player, enemy and meter read the new state.
			UpdateZoneSpeed();
			UpdateRunSpeed();
			UpdateField();
			UpdatePlayer();
			UpdateStepSound();
			UpdateEnemy();
			UpdateMob();
			UpdateMeterArrow();
			// UpdateField or UpdateEnemy may already have left RUN this frame, in which case the
			// captions are hidden instead.
			DisplayCaption(gameMode==GameMode.RUN);
			UpdateScore();
			break;

		case GameMode.GOAL:
			// Player, enemy and mobs keep moving during the 2 s set when the goal was crossed; run
			// speed is no longer recomputed here.
			UpdatePlayer();
			UpdateStepSound();
			UpdateEnemy();
			UpdateMob();

			if((gameTimer -= Time.deltaTime)<0)
			{
				DispOverBg(false);
				DispEnemy(false);
				DispMob(false);
				DisplayCaption(false);
				DispUI(false);
                // Score is in hundredths of a second: a recordTimer of 12.345 s stores 1234.
                GameManager.Instance.SetGame1Score((int)(recordTimer*100));
                CharacterUnlockManager.Instance.SetUnlockFlag(CharacterUnlockManager.UnlockType.Game1Clear);
                // This unlock compares seconds against the border, not the hundredths score.
                if (recordTimer <= CharacterUnlockManager.CharacterUnlockBorderScoreGame1) CharacterUnlockManager.Instance.SetUnlockFlag(CharacterUnlockManager.UnlockType.Game1HighScore);
                int charaIndex = SaveData.Instance.SelectCharacterIndex;
                if (charaIndex == (int)CharaNo.SAYAKA) CharacterUnlockManager.Instance.SetUnlockFlag(CharacterUnlockManager.UnlockType.Game1ScoreShare);
                if (charaIndex == (int)CharaNo.MAMI) CharacterUnlockManager.Instance.SetUnlockFlag(CharacterUnlockManager.UnlockType.Game2ScoreShare);
                if (charaIndex == (int)CharaNo.KYOKO) CharacterUnlockManager.Instance.SetUnlockFlag(CharacterUnlockManager.UnlockType.Game3ScoreShare);
                if (charaIndex == (int)CharaNo.MADOKA) CharacterUnlockManager.Instance.SetUnlockFlag(CharacterUnlockManager.UnlockType.GoldenShare);

                // Scroll the field 2000 past goalDist, which puts goalTrack at x = 2000.
                fieldPos = goalDist + 2000;
				UpdateField();

				// START makes UpdatePlayer snap the player to x 0 with no sweat and makes
				// UpdateEnemy pull the enemy back.
				runZone = RunZone.START;
				runSpeed = 0f;
				playerPos = 0f;
				UpdatePlayer();
				player.SetSpineAniForced("win",true);
				player.DispEffect(false,0);
				GameManager.Instance.DispTime(true);

				gameMode = GameMode.GOAL_RESULT1;
				gameTimer = 7f;
			}
			break;

		// リザルト１
		case GameMode.GOAL_RESULT1:
			// Leave after 7 s or on a tap; CHARA then idles until the character window calls
			// CheckCharaCallBack.
			if((gameTimer -= Time.deltaTime)<0.0f || InputManager.Instance.IsTouchDown)
			{
				gameMode = GameMode.CHARA;
				PopWindowManager.Instance.CheckOpenChara(CheckCharaCallBack);
			}
			break;

		// リザルト２
		case GameMode.GOAL_RESULT2:
			// gameTimer was set to 0 by CheckCharaCallBack, so this fires on the next frame; EXIT
			// has no case, so Update does nothing afterwards.
			if((gameTimer -= Time.deltaTime)<0.0f || InputManager.Instance.IsTouchDown)
			{
				GameManager.Instance.SetClearFlag(true);
				ViewManager.Instance.Goto("ResultView");
				gameMode = GameMode.EXIT;
			}
			break;

		// 走行中失敗時
		case GameMode.OVER:
			UpdatePlayer();
			UpdateEnemy();
			
			// After the 5 s catch scene, switch to the failure result background and its BGM.
			if((gameTimer -= Time.deltaTime)<0)
			{
				AudioManager.Instance.PlayBGM(BGM.GAME1_OVER);
				DispOverBg(false);
				DispResultOverBg(true);
				gameMode = GameMode.OVER_RESULT1;
				gameTimer = OverResultTime;
			}
			break;
			case GameMode.OVER_RESULT1:
            if ((gameTimer -= Time.deltaTime) < 0.0f || InputManager.Instance.IsTouchDown)
            {
                int charaIndex = SaveData.Instance.SelectCharacterIndex;
                if (charaIndex == (int)CharaNo.SAYAKA) CharacterUnlockManager.Instance.SetUnlockFlag(CharacterUnlockManager.UnlockType.Game1ScoreShare);
                if (charaIndex == (int)CharaNo.MAMI) CharacterUnlockManager.Instance.SetUnlockFlag(CharacterUnlockManager.UnlockType.Game2ScoreShare);
                if (charaIndex == (int)CharaNo.KYOKO) CharacterUnlockManager.Instance.SetUnlockFlag(CharacterUnlockManager.UnlockType.Game3ScoreShare);
                if (charaIndex == (int)CharaNo.MADOKA) CharacterUnlockManager.Instance.SetUnlockFlag(CharacterUnlockManager.UnlockType.GoldenShare);
                gameMode = GameMode.CHARA;
                PopWindowManager.Instance.CheckOpenChara(CheckCharaCallBack2);
            }
			break;
		// プレイ失敗時リザルト
		case GameMode.OVER_RESULT:
			if((gameTimer -= Time.deltaTime)<0.0f || InputManager.Instance.IsTouchDown)
			{
				// A failed run records 9999 as the score.
				GameManager.Instance.SetGame1Score(9999);
				GameManager.Instance.SetClearFlag(false);
				ViewManager.Instance.Goto("ResultView");
				gameMode = GameMode.EXIT;
			}
			break;
		}
	}

	//スタートダッシュ
	private void StartDash1()
	{
		runZone = RunZone.DASH1;
		// Start in the middle of the DASH1 band: thresholds 10 and 20 give zoneSpeed 15, which the
		// next classification maps to index 1, DASH1.
		zoneSpeed = (zoneThreshold[1]+zoneThreshold[0])/2f;
	}

    //表彰ウィンドウ表示後コールバック
    private void CheckCharaCallBack()
    {
        PopWindowManager.Instance.ClearCallBack();
        gameMode = GameMode.GOAL_RESULT2;
        gameTimer = 0f;
    }

    //表彰ウィンドウ表示後コールバック２
    private void CheckCharaCallBack2()
    {
        PopWindowManager.Instance.ClearCallBack();
        gameMode = GameMode.OVER_RESULT;
        gameTimer = OverResultTime;
    }
	
	/// <summary>
	/// ザザッ　スピード更新
	/// </summary>
	private void UpdateZoneSpeed()
	{
		//放置による減速
		float spd = isMaxSpeed1st?zoneDownSpeedMax[SaveData.Instance.SelectCharacterIndex]:zoneDownSpeed[SaveData.Instance.SelectCharacterIndex];
		// Decay is per second and floored at 0: rate 20 over a 0.05 s frame lowers zoneSpeed by 1.
		if((zoneSpeed -= spd * Time.deltaTime) < 0)
		{
			zoneSpeed = 0;
		}

		bool isTumble = runZone==RunZone.TUMBLE;
		if(!isTumble) // 通常時
		{
			// ザザッのレベルに変更
			for(int i=0; i<zoneThreshold.Length; i++)
			{
				// The first threshold at or above zoneSpeed names the zone: with thresholds 10,
				// 20, 30, 40 a zoneSpeed of 25 gives index 2, DASH2.
				if(zoneSpeed <= zoneThreshold[i])
				{
					runZone = (RunZone)i;
					break;
				}
			}
			// ゼロは Dash1に変更
			if(runZone==RunZone.TUMBLE)
			{
				// Index 0 would be TUMBLE, but slowing down is not a fall: the zone becomes DASH1
				// and zoneSpeed is floored at threshold 0, so the gauge rests at 0.
				runZone=RunZone.DASH1;
				zoneSpeed=zoneThreshold[0];
			}
			// 最高速を超えたら
			else if(!isMaxSpeed1st && runZone==RunZone.SPECIAL)
			{
				// Snap to the top threshold on first entering SPECIAL, so the gauge reads 1.
				isMaxSpeed1st = true;
				zoneSpeed=zoneThreshold[zoneThreshold.Length-1];
			}
			// 最高速で脱落
			else if(isMaxSpeed1st && runZone!=RunZone.SPECIAL)
			{
				// Dropping out of SPECIAL after reaching it is the fall: zoneSpeed resets to 0 and
				// the zone is held at TUMBLE for tumbleTime.
				isMaxSpeed1st = false;
				tumbleTimer = tumbleTime;
				zoneSpeed = 0;
				runZone = RunZone.TUMBLE;
				AudioManager.Instance.PlaySE(SE.RUN_TUMBLE);
                isOverHeat = false;
				player.SetSpineAniForced("fall",false);
				player.DispEffect(false,0);
			}
		}
		else // 脱落時
		{
			// While tumbling the zone is not reclassified; when the timer ends the dash restarts
			// with stamina cut to the restart fraction.
			if((tumbleTimer -= Time.deltaTime)<=0)
			{
				StartDash1();
				playerStamina = initPlayerStamina*playerRestartRate[SaveData.Instance.SelectCharacterIndex];
			}
		}
	}

	/// <summary>
	/// 機体の走行スピード更新
	/// </summary>
	private void UpdateRunSpeed()
	{
		// Stamina recovers per second only when not overheated, capped at initPlayerStamina.
		if(!isOverHeat)
		{
			if((playerStamina+=recoverStamina*Time.deltaTime) > initPlayerStamina)
			{
				playerStamina = initPlayerStamina;
			}
		}

		staminaGauge = playerStamina*1.25f/initPlayerStamina;
		if(staminaGauge>1f) staminaGauge=1f;

		// ゲージ更新
		float min = zoneThreshold[0];
		float max = zoneThreshold[zoneThreshold.Length-1];
		// Thresholds 10 and 40 with zoneSpeed 25 give gauge (25 - 10) / (40 - 10) = 0.5.
		gauge = (zoneSpeed - min) / (max - min);

		// 走行速度更新
		float speedMin = runSpeedMin[SaveData.Instance.SelectCharacterIndex];
		float speedMax = runZone==RunZone.SPECIAL?runSpeedSpecial[SaveData.Instance.SelectCharacterIndex]:runSpeedMax[SaveData.Instance.SelectCharacterIndex];
		// Target is speedMin plus gauge times the span, or times runSpeedTurbo in turbo: min 100,
		// max 300, gauge 0.5 give 200; TUMBLE targets 0.
		float spd = runZone==RunZone.TUMBLE ? 0 : (isTurbo ? runSpeedTurbo[SaveData.Instance.SelectCharacterIndex] : (speedMax - speedMin)) * gauge + speedMin;

		runSpeed = Lerp(runSpeed, spd, RunLerpRate);
	}

	//背景画面更新
	private void UpdateField()
	{
		// フィールドの移動
		if(!isGoal)
		{
			// Crossing goalDist triggers the goal once; isGoal then stops all scrolling here, and
			// the GOAL case sets fieldPos directly.
			if((fieldPos += runSpeed * Time.deltaTime) > goalDist)
			{
				isGoal = true;
				gameMode = GameMode.GOAL;
				gameTimer = 2f;
				DisplayCaption(false);
				GameManager.Instance.DispGoal(true);
			}
		}

		if(tracks==null) return;
		Vector3 pos;
		for(int i=0; i<tracks.Length; i++)
		{
			pos = tracks[i].localPosition;
			// Tiles repeat every FieldSize: at fieldPos 3000 tile 0 sits at 3000 % 2667 = 333 and
			// tile 1 at 333 - 2667 = -2334.
			pos.x = (fieldPos%FieldSize)-i*FieldSize;
			tracks[i].localPosition = pos;
		}

		pos = startTrack.localPosition;
		pos.x = fieldPos - StartPos;
		startTrack.localPosition = pos;

		pos = goalTrack.localPosition;
		pos.x = fieldPos-goalDist;
		goalTrack.localPosition = pos;
	}

	/// <summary>
	/// プレイヤー処理
	/// </summary>
	private void UpdatePlayer()
	{
        if(player == null) return;

		if(!isGoal)
		{
			playerPos = -gauge*PlayerRange;
		}
		else
		{
			// After the goal runSpeed is no longer recomputed, so the player keeps moving left at
			// the last speed.
			playerPos -= runSpeed*Time.deltaTime;
		}

		Vector3 pos = player.MyTransform.localPosition;
		switch(runZone)
		{
		case RunZone.START:
		case RunZone.TUMBLE:
			pos.x = playerPos;
			sweatObj.DispSweats(0);
			break;
		default:
			pos.x = Lerp(pos.x, playerPos, 0.3f);
			// Sweat rises as stamina drains: 40% stamina gives (int)(4*0.6) = 2 drops; none are
			// shown after a game over.
			sweatObj.DispSweats(isGameOver?0:(int)(4*(1f-playerStamina/initPlayerStamina)));
			break;
		}
		player.MyTransform.localPosition = pos;

		if(!isGameOver)
		{
			// Animation and effect change only on a zone change, so looping animations are not
			// restarted every frame.
			if(runZone!=runZoneOld)
			{
				switch(runZone)
				{
				case RunZone.DASH1:
					player.SetSpineAniForced("run1",true);
					player.DispEffect(true,1);
					break;
				case RunZone.DASH2:
					player.SetSpineAniForced("run2",true);
					player.DispEffect(true,2);
					break;
				case RunZone.SPECIAL:
					player.SetSpineAniForced("run3",true);
					player.DispEffect(true,3);	
					skillSeTimer = 0;//最高速時の音を鳴らすタイミング
					break;
				}
			}
			runZoneOld=runZone;
			
			// skillSeTimer is reset to 0 on entering SPECIAL, so the first skill sound plays in
			// that same frame, then every SkillSeTime seconds.
			if(!isGoal && runZone==RunZone.SPECIAL) // スキル発動のSE
			{
				if((skillSeTimer -= Time.deltaTime)<0)
				{
					skillSeTimer = SkillSeTime;
					AudioManager.Instance.PlaySE(SE.RUN_SKILL);
				}
			}
		}
	}

	/// <summary>
	/// 走行音更新
	/// </summary>
	private void UpdateStepSound()
	{
		// stepTimer keeps counting in other zones, so entering DASH1 or DASH2 after a while plays
		// a step at once.
		stepTimer += Time.deltaTime;

		switch (runZone)
		{
		// 全力DASH(低)
		case RunZone.DASH1:
			if(stepTimer>StepTime1)
			{
				stepTimer = 0;
				AudioManager.Instance.PlaySE(SE.RUN_DASH1);
			}
			break;
		// 全力DASH(中)
		case RunZone.DASH2:
			if(stepTimer>StepTime2)
			{
				stepTimer = 0;
				AudioManager.Instance.PlaySE(SE.RUN_DASH2);
			}
			break;
		}
	}

	/// <summary>
	/// 敵機表示切替
	/// </summary>
	private void DispEnemy(bool flag)
	{
		if(enemies==null) return;
		for(int i=0; i<enemies.Length; i++)
		{
			// Only the chosen enemy and the overEnemy entry at the same index follow the flag; all
			// others stay hidden.
			enemies[i].MyGameObject.SetActive(i==enemyIndex?flag:false);
		}
		for(int i=0; i<overEnemy.Length; i++)
		{
			overEnemy[i].SetActive(i==enemyIndex?flag:false);
		}
	}

	/// <summary>
	/// 敵機更新
	/// </summary>
	private void UpdateEnemy()
	{
		if(enemies==null) return;

		float targetSpd = 0;
		if(isGoal || runZone==RunZone.START)
		{
			// A large negative target makes enemyPos rise, pulling the enemy back until it is
			// clamped at enemyEndPos.
			targetSpd=-9999f;
		}
		else
		{
			int speedStep = 0;
			if(runZone!=RunZone.TUMBLE)
			{
				// The gauge picks one of the speed steps: gauge 0.5 gives (int)4 + 1 = 5, so enemy
				// 2 reads entry 25; gauge 1 gives 9.
				speedStep = (int)(8f*gauge)+1;
			}
			targetSpd = enemyRunSpeed[enemyIndex*EnemyRunSpeedLength+speedStep];
		}
		enemySpd = Lerp(enemySpd, targetSpd, RunLerpRate);

		// Catching pins the enemy at the catch distance; the game-over branch runs only once
		// because isGameOver stays set.
		if((enemyPos-=enemySpd*Time.deltaTime) < playerPos+enemyCatchDist)
		{
			enemyPos=playerPos+enemyCatchDist;

			if(!isGameOver)
			{
				isGameOver = true;
				gameMode = GameMode.OVER;
				gameTimer = OverResultTime;
				DispUI(false);
				DispOverBg(true);
				DispMob(false);
				DisplayCaption(false);

				AudioManager.Instance.PlayJingle(JINGLE.WITCH2,true);

				player.SetSpineAniForced("lose",false);
				enemies[enemyIndex].SetTrigger(null,"hit");
				player.DispEffect(false,0);
			}
		}
		else if(enemyPos < playerPos + EnemyAppearDist)
		{
			// The appearance jingle plays only once per run.
			if(!isAppearEnemy)
			{
				isAppearEnemy = true;
				AudioManager.Instance.PlayJingle(JINGLE.WITCH1,false);
			}
		}
		else if(enemyPos>enemyEndPos)
		{
			enemyPos=enemyEndPos;
		}

		Vector3 pos = enemies[enemyIndex].MyTransform.localPosition;
		pos.x = enemyPos;
		enemies[enemyIndex].MyTransform.localPosition = pos;
	}

	private void DispMob(bool flag)
	{
		if(mobs==null) return;
		for(int i=0; i<mobs.Length; i++)
		{
			mobs[i].MyGameObject.SetActive(flag);
		}
	}


	/// <summary>
	/// mob更新
	/// </summary>
	private void UpdateMob()
	{
		if(mobs==null) return;

		for(int i=0; i<mobPos.Length; i++)
		{
			if(runZone!=RunZone.START)
			{
				// Each frame the speed eases 1% toward a fresh random value in the range, so mob
				// speeds wander instead of jumping.
				mobSpd[i] = Lerp(mobSpd[i], UnityEngine.Random.Range(mobSpeedMin, mobSpeedMax), 0.01f);
				mobPos[i] += mobSpd[i] * Time.deltaTime;  
			}
			Vector3 pos = mobs[i].MyTransform.localPosition;
			// Screen x is fieldPos minus the mob's own distance, so a mob matching the run speed
			// holds its place on screen.
			pos.x = fieldPos-mobPos[i];
			mobs[i].MyTransform.localPosition = pos;
		}
	}

	private void DispOverBg(bool flag)
	{
		if(overBg!=null)
		overBg.SetActive(flag);
	}

	private void DispResultOverBg(bool flag)
	{
		if(resultOverBg!=null)
		resultOverBg.SetActive(flag);
	}

	/// <summary>
	/// スピードメーター更新
	/// </summary>
	private void UpdateMeterArrow()
	{
		if(meterPlus==null || meterPlusRed==null || meterMinus==null) return;

		// Meters snap (rate 1) during START and ease halfway each frame otherwise.
		float rate = gameMode==GameMode.START?1f:0.5f;

		if(runZone==RunZone.TUMBLE)
		{
			meterPlus.fillAmount = Lerp(meterPlus.fillAmount, 0, rate);
			meterPlusRed.fillAmount = Lerp(meterPlusRed.fillAmount, 0, rate);
			// While tumbling the minus meter shows the remaining fall time: 0.6 s left of 1.5 s
			// fills 0.4.
			meterMinus.fillAmount = Lerp(meterMinus.fillAmount, tumbleTimer/tumbleTime, rate);
		}
		else
		{
			meterPlus.fillAmount = Lerp(meterPlus.fillAmount, gauge, rate);
			meterPlusRed.fillAmount = Lerp(meterPlusRed.fillAmount, gauge, rate);
			meterMinus.fillAmount = Lerp(meterMinus.fillAmount, 0, rate);
		}
	}

	/// <summary>
	/// キャプション表示
	/// </summary>
	private void DisplayCaption(bool flag)
	{
		if(captionsA==null) return;
		for(int i=0; i<captionsA.Length; i++)
		{
			// Only the caption at index (int)runZone is shown; START is -1, so none is.
			captionsA[i].SetActive(i==(int)runZone?flag:false);
		}
		// buttonOver shows only while tumbling and maxSpeedFX only in SPECIAL; a false flag hides
		// both.
		buttonOver.SetActive(flag?runZone==RunZone.TUMBLE:false);
		maxSpeedFX.SetActive(flag?runZone==RunZone.SPECIAL:false);
	}

	/// <summary>
	/// スコア表示更新
	/// </summary>
	private void UpdateScore()
	{
		if(hiScore==null || myScore==null) return;

		// ハイスコア
		int hiScoreValue = SaveData.Instance.HiScoreGame1;
		// While the saved high score still holds its initial value, every digit gets a separate
		// sprite instead of a number.
		if(hiScoreValue==SaveData.InitGame1HiScore)
		{
			for(int i=0; i<hiScore.Length; i++)
			{
				SpriteManager.Instance.SetNumberImage(hiScore[i],"UI_NumberFont_UB_0");
			}
		}
		else
		{
			for(int i=0; i<hiScore.Length; i++)
			{
				// Digits fill from the least significant: 1234 over four images gives 4, 3, 2, 1
				// for indices 0 to 3.
				SpriteManager.Instance.SetNumberImage(hiScore[i],"UI_NumberFont_"+hiScoreValue%10);
				hiScoreValue /= 10;
			}
		}

        // 記録
        int recordValue = (int)(recordTimer * 100);
		for(int i=0; i<myScore.Length; i++)
		{
			SpriteManager.Instance.SetNumberImage(myScore[i],"UI_NumberFont_"+recordValue%10);
			recordValue /= 10;
		}
	}

	/// <summary>
	/// 新しい Lerp関数（短い独自版）
	/// </summary>
	private float Lerp(float from, float to, float rate)
	{
		lerpFrom.x = from;
		lerpTo.x = to;
		// Vector2.Lerp clamps rate to 0..1, so this returns from + (to - from) * rate: Lerp(0, 10,
		// 0.3) is 3.
		return Vector2.Lerp(lerpFrom, lerpTo, rate).x;
	}

	/// <summary>
	/// UIの表示/非表示
	/// </summary>
	private void DispUI(bool flag)
	{
		if(UIRoot!=null) UIRoot.SetActive(flag);
	}

	/// <summary>
	/// 走るボタン押下
	/// </summary>
	public void OnClickRunButton()
	{
		// Taps during the countdown set isFlying and are counted; flyingCnt only grows in START,
		// so it is fixed once the race begins.
		if(gameMode==GameMode.START)
		{
			isFlying = true;
			flyingCnt+=1;
		}

		if(gameMode!=GameMode.RUN || runZone==RunZone.TUMBLE) return;

		// 走行中
		if(!isOverHeat)
		{
			if((playerStamina-=consumeStamina*playerStaminaRate[SaveData.Instance.SelectCharacterIndex]) < 0 )
			{
				playerStamina=0;
			}
		}
		float spd = !isMaxSpeed1st?zoneUpSpeed[SaveData.Instance.SelectCharacterIndex]:zoneUpSpeedMax[SaveData.Instance.SelectCharacterIndex];
		// Overheat blocks both the stamina cost and the speed gain; the result is capped at the
		// top threshold.
		if(!isOverHeat) zoneSpeed+=spd;
		if(zoneSpeed > zoneThreshold[zoneThreshold.Length-1])
		{
			zoneSpeed = zoneThreshold[zoneThreshold.Length-1];
		}

		// 飛行、ターボ別処理
		if(!isTurbo)
		{
			// Turbo rules per character, checked on each tap until one fires; isTurbo is never
			// cleared here, and characters without a case never get turbo.
			switch((CharaNo)SaveData.Instance.SelectCharacterIndex)
			{
			// サヤカ
			case CharaNo.SAYAKA:
				// First rule: a tap inside the TurboTime window with no taps during the countdown.
				if(!isFlying && turboTimer>0)
				{
					isTurbo = true;
				}
				break;
			// つる乃
			case CharaNo.TSURUNO:
				// Second rule: exactly seven countdown taps, which fires on the first tap of the
				// race.
				if(flyingCnt==7)
				{
					isTurbo = true;
				}
				break;
			// マミ
			case CharaNo.MAMI:
				// Third rule: any tap outside 1.0–1.1 s of race time sets isFlying, so turbo comes
				// only if every tap so far, countdown included, falls inside that window.
				if(recordTimer<1f || recordTimer>1.1f)
				{
					isFlying = true;
				}
				else if(!isFlying)
				{
					isTurbo = true;
				}
				break;
			}
			// ターボ設定
			if(isTurbo)
			{
				// Turbo jumps zoneSpeed to the top threshold, and UpdateRunSpeed then uses
				// runSpeedTurbo.
				zoneSpeed = zoneThreshold[zoneThreshold.Length-1];
			}
		}
	}

}
