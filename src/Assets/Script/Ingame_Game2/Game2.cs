/*
 * Runs a power-and-angle throwing minigame and turns the result into a packed score. Initialize
 * builds the phase objects, the input handler, the actor and the per-character effect list. After
 * that, each Update redraws the gauges and runs every phase. Phases report back through the
 * OnAction callbacks, and ChangePhase broadcasts the next phase to all of them: Initialize,
 * PreWait, Action, then Throw, ExThrow or Fail, then Finish, then Exit, which switches to the
 * result view. SetThrowParam takes power and angle from input, GetThrowPower maps them through
 * plaseData to an area and a 0–1 progress, and CalcThrowLength/CalcScore convert that into points.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Teldavik;
using Teldavik.Ingame_Game2;
using UnityEngine.Events;
using UnityEngine.Playables;

/// <summary>
/// ゲーム2
/// </summary>
public class Game2 : GameBase
{
    #region Config
    /// <summary>
    /// Bands ordered by rising uplimit. GetThrowPower uses the first band whose uplimit is at or
    /// above the throw angle in degrees. Its power widths are differences between neighbouring
    /// thresholds, so within a band miss, ground, mountain and sea must rise on a 0–100 scale.
    /// </summary>
    [Header("角度別パワー区分")]
    [SerializeField] public PlaceData[] plaseData;          //コンフィグ

    /// <summary>
    /// One angle band. It holds an upper angle and the power cut-offs that split the band into the
    /// miss, ground, mountain, sea and beyond-sea areas.
    /// </summary>
    [Serializable]
    /// <summary>
    /// パワー情報
    /// </summary>
    public struct PlaceData
    {
        /// <summary>
        /// Compared against throwAngle * 90, so this is in degrees.
        /// </summary>
        public float uplimit;   //上限角度
        /// <summary>
        /// Power (throwPower * 100) at or below this is a miss.
        /// </summary>
        public float miss;      //ハズレ区分
        public float ground;    //地面
        public float mountain;  //山
        public float sea;       //海
    }
    #endregion

    #region Constant
    //角度の切り替え値
    public static readonly float ANGLE_HIGH = 30;
    public static readonly float ANGLE_LOW;
    public static readonly float ANGLE_EX = 30;
    //地面ＹＰｏｓ
    public static readonly float GROUND_LEVEL = -250;
    //ハンマー飛翔速度
    public static readonly float HAMMER_VELOCITY = 60;
    //現在での最大到達距離
    public static readonly float MAX_DISTANCE = 26656;
    #endregion

    #region Public
    [Space(10)]
    [SerializeField, Header("投げ後ウェイト")]
    public float preWait = 0.2f;
    [SerializeField, Header("操作時間")]
    public float actionTime = 6f;

    /// <summary>
    /// Handed to game2Input in Initialize as its maximum power.
    /// </summary>
    [SerializeField, Header("ゲージの上限")]
    private float maximum = 1000f;                  //パワーゲージの上限
    [SerializeField]
    private float[] levelRange = new float[0];      // tippingBoardのオン/オフの区切り炊き

    /// <summary>
    /// CalcThrowLength compares this with a random roll: a roll above it but not above atariLevel
    /// gives event type 1. It must stay below atariLevel, or that branch can never be reached.
    /// </summary>
    [SerializeField, Header("場外：ハズレしきい値")]
    private float hazureLevel = 0.75f;
    /// <summary>
    /// A roll above this gives event type 2 in areas 2 and 3 but type 1 in area 4. With the
    /// defaults, a roll of 0.8 gives type 1 and a roll of 0.95 gives type 2.
    /// </summary>
    [SerializeField, Header("場外：アタリしきい値")]
    private float atariLevel = 0.9f;

    [SerializeField, Header("回転操作重み")]
    public float turnWeight = 0.25f;
    [SerializeField, Header("場外：カメラが追う時間")]
    public float cameraChaseTime = 6f;
    #endregion

    #region Private
    [SerializeField, Header("gameUI")]
    private GameObject UIroot = null;
    [SerializeField]
    private Text debug = null;
    [SerializeField]
    private RectTransform turndebugRectTransform = default(RectTransform);
    /// <summary>
    /// Reused every frame. ViewControl writes only its z before assigning it to the ring.
    /// </summary>
    Vector3 angles = Vector3.zero;  // turndebugRectTransformの角度

    [SerializeField]
    private Text debugType = default(Text);

    [SerializeField, Header("パワーゲージが下がる直接的値の素")]
    public float subPowerLevel = 10f;

    [SerializeField, Header("パワーゲージ量に比例した下がりやすさ")]
    public float subPowerRate = 0.5f;

    [SerializeField, Header("参照：パワーゲージ")]
    private Image levelGague = null;
    [SerializeField, Header("入力エリア")]
    private RectTransform inputArea = null;

    [SerializeField, Header("UIリング")]
    private CanvasGroup turnRingCanvasGroup = null;

    [SerializeField, Header("angleゲージ")]
    private CanvasGroup angleGagueCanvasGroup = null;
    [SerializeField, Header("パワーゲージ")]
    private CanvasGroup powerGaugeCanvasGroup = null;

    private Color turnImageColor = Color.white;

    [SerializeField, Header("地面消す用")]
    private GameObject defBGObject = null;
    [SerializeField, Header("背景全部消す用")]
    private GameObject allBg = null;
    [SerializeField]
    private GameObject hammerPrefab = null;

    [SerializeField]
    private Game2Scroll game2Scroll = null;     //ゲーム２スクロールコンポ

    /// <summary>
    /// Set when SetThrowParam spawns a hammer, and null again after HammerDestroy.
    /// </summary>
    private Transform hammerTransform;

    [SerializeField, Header("キャラクタロケータ")]
    private GameObject playerGameObject = null;



    [SerializeField, Header("イベントオブジェクト格納先")]
    private Transform eventTransform;       //場外：格納先

    /// <summary>
    /// Indexed by the saved character index in Initialize, so it needs an entry for every
    /// selectable index.
    /// </summary>
    [SerializeField, Header("キャラ腕力")]
    float[] charaStrength = null;

    [SerializeField]
    private GameObject[] charaEffect = null;

    [SerializeField]
    private GameObject[] irohaEffect = null;
    [SerializeField]
    private GameObject[] yachiyoEffect = null;
    [SerializeField]
    private GameObject[] tsurunoEffect = null;
    [SerializeField]
    private GameObject[] feliciaEffect = null;
    [SerializeField]
    private GameObject[] sanaEffect = null;
    [SerializeField]
    private GameObject[] madokaEffect = null;
    [SerializeField]
    private GameObject[] homuraEffect = null;
    [SerializeField]
    private GameObject[] sayakaEffect = null;
    [SerializeField]
    private GameObject[] mamiEffect = null;
    [SerializeField]
    private GameObject[] kyokoEffect = null;
    [SerializeField]
    private GameObject[] senpaiEffect = null;
    /// <summary>
    /// Points at one of the per-character arrays chosen in Initialize. An index the switch does not
    /// cover leaves it as it was. CreateEffect reads entry state - 1.
    /// </summary>
    private GameObject[] charaEffects = null;


    /// <summary>
    /// Entry 0 is used by CreateEffect for state 0 or below, and entry 1 by CreateMadoCanon.
    /// </summary>
    [SerializeField]
    private GameObject[] commonEffect = null;

    #endregion

    /// <summary>
    /// -1 means not yet rolled; it is set by the first CalcThrowLength to 0, 1 or 2. CreateEvent
    /// uses it as the index into the area's event prefab array.
    /// </summary>
    private int exEventType;
    #region プレイパラメータ
    //プレイ時の情報
    private float throwScore = 0;
    /// <summary>
    /// 0 before a throw is computed, 1 for ground or miss, 2, 3 and 4 for the areas beyond.
    /// </summary>
    private int throwArea = 0;
    /// <summary>
    /// The power level passed in from input. GetThrowPower scales it by 100 to compare with
    /// plaseData.
    /// </summary>
    private float throwPower = 0;
    /// <summary>
    /// A fraction where 0 to 1 maps to 0 to 90 degrees.
    /// </summary>
    private float throwAngle = 0;
    private float throwDirection = 0;      //投げる方向

    /// <summary>
    /// Decides in OnActionAction whether the throw goes to a throw phase or to Fail.
    /// </summary>
    private bool throwing = false;
    private bool missThrow = false;

    private float playTime = 0;
    #endregion

    /// <summary>
    /// Every phase receives every Execute, ChangePhase and notify call in list order. Set to null
    /// by TerminatePhase, which makes those calls return at once.
    /// </summary>
    private List<GamePhase> gamePhase;
    [HideInInspector]
    public Game2Input game2Input;               //ユーザー入力

    /// <summary>
    /// Set by OnActionExit and consumed in Update after PhaseExecute returns, so the phase list is
    /// torn down outside the loop that runs the phases.
    /// </summary>
    private bool exitFlag = false;

    #region GameBase
    ActorChara actor = null;
    #endregion

    /// <summary>
    /// CreateEvent indexes this and the next two arrays by exEventType, so each needs entries 0 to
    /// 2.
    /// </summary>
    [SerializeField, Header("場外")]
    private GameObject[] eventPrefab2 = null;	//場外：演出格納先
    [SerializeField, Header("うみ")]
    private GameObject[] eventPrefab3 = null;	//場外：演出格納先
    [SerializeField, Header("うつー")]
    private GameObject[] eventPrefab4 = null;	//場外：演出格納先
    private GameObject eventObject = null;

    public AnimationCurve powerCurve = new AnimationCurve();
    public float POWER_RATE = 60f;                          // 左右の回転の度合い
    public float GRAVITY_RATE = 32;
    public float addforceRate = 0.7f;

    /// <summary>
    /// Found among the current event object's children and cleared by TerminateEvent.
    /// </summary>
    PlayableDirector director;

    public override void Initialize()
    {
        base.Initialize();

        // Reset before each play. Either flag forces the 39999 result for an area-4 throw in
        // CalcThrowLength.
        OkSenpai = false;
        OkYachiyo = false;
        //フェーズ初期化
        InitializePhase();
        //HUD表示on
        UIrootDisp(true);
        //自己ベスト
        SetBestRecord();
        // 0.5 is 45 degrees, which ViewControl turns into a ring angle of (1 - 0.5 - 0.5) * 90 =
        // 0.
        throwAngle = 0.5f;  //デフォルトで入れない ラグを消す
        //inputエリア
        game2Input = new Game2Input();
        // The input object must exist before the first Update, because ViewControl reads
        // game2Input.level every frame.
        game2Input.Initialize(this);
        game2Input.SetRectTransform(inputArea);
        game2Input.SetMaximumPower(maximum);
        // The selected character's strength entry scales how input turns into power.
        game2Input.SetPowerFactor
            (charaStrength[SingletonBehaviourBase<SaveData>.Instance.SelectCharacterIndex]);

        switch ((CharaNo)SingletonBehaviourBase<SaveData>.Instance.SelectCharacterIndex)
        {
            case CharaNo.IROHA: charaEffects = irohaEffect; break;
            case CharaNo.YACHIYO: charaEffects = yachiyoEffect; break;
            case CharaNo.TSURUNO: charaEffects = tsurunoEffect; break;
            case CharaNo.FELICIA: charaEffects = feliciaEffect; break;
            case CharaNo.SANA: charaEffects = sanaEffect; break;
            case CharaNo.MADOKA: charaEffects = madokaEffect; break;
            case CharaNo.HOMURA: charaEffects = homuraEffect; break;
            case CharaNo.SAYAKA: charaEffects = sayakaEffect; break;
            case CharaNo.MAMI: charaEffects = mamiEffect; break;
            case CharaNo.KYOKO: charaEffects = kyokoEffect; break;
            case CharaNo.SENPAI: charaEffects = senpaiEffect; break;
        }

        //終了フラグ
        exitFlag = false;
        //投げたフラグ
        throwing = false;
        missThrow = false;
        //ハンマー削除
        HammerDestroy();
        // Shows the gauges again and the background, in case a previous play cleared them.
        UIReset();
        BGdisp(true);
        LevelsUIOff();
        //ラストスコア
        lastScore = -1;
        //プレイヤー
        actor = SingletonBehaviourBase<GameManager>.Instance.CreateChara
            (false, playerGameObject.transform, 0, 0, 0);
        SetAnime("stand", true, true);

        // -1 marks the ranges as not yet computed. ViewControl overwrites powerRange on the next
        // frame.
        powerRange = -1;
        powerRangeOld = -1;
        canonEffect = null;
        // -1 makes the next CalcThrowLength roll a fresh event type.
        exEventType = -1;

    }

    public override void Destroy()
    {
        // Phases are cleared first so no phase runs against the objects destroyed below.
        base.Destroy();

        //フェーズ終了
        TerminatePhase();
        //ハンマー削除
        HammerDestroy();
        if (actor != null)
        {
            Destroy(actor.gameObject);
            actor = null;
        }
        //イベント削除
        TerminateEvent();
        DestroyCanon();
        //終了フラグ
        exitFlag = false;
    }

    /// <summary>
    /// デバック文字列設定（リリース時は無効）
    /// </summary>
    /// <param name="_text"></param>
    public void SetDebugText(string _text)
    {
        // Without a debug Text assigned, the call does nothing.
        if (debug == null)	return;
        debug.text = _text;
    }

    /// <summary>
    /// ハンマー削除
    /// </summary>
    public void HammerDestroy()
    {
        if (hammerTransform != null)
        {
            Destroy(hammerTransform.gameObject);
            hammerTransform = null;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // ViewControl runs before the phases, so the gauges show the input level and throwAngle as
        // they stood before this frame's phase work.
        ViewControl();
        PhaseExecute();

        if (exitFlag == true)
        {
            exitFlag = false;
            OnEventDebugExit();
        }
    }

    /// <summary>
    /// HUD表示切り替え
    /// </summary>
    /// <param name="_sw"></param>
    public void UIrootDisp(bool _sw)
    {
        if (!UIroot)
        {
            return;
        }

        UIroot.SetActive(_sw);
    }


    /// <summary>
    /// ユーザー入力更新
    /// </summary>
    public bool InputAction()
    {
        // Advances input by one step and reports whether input has finished. The caller is
        // expected to call it each frame until it returns true.
        game2Input.Update();
        return game2Input.IsInputEnd();
    }
    

    /// <summary>
    /// パワー値取得
    /// </summary>
    /// <returns></returns>
    public float GetPowerLevel()
    {
        return game2Input.GetPowerLevel();
    }

    /// <summary>
    /// 投げる力の値を設定する
    /// </summary>
    /// <param name="_level"></param>
    /// <param name="_angle"></param>
    public void SetThrowParam(float _level, float _angle)
    {
        throwPower = _level;
        throwAngle = _angle;

        // Zero or negative power while input is still running counts as no throw. Once input has
        // ended, a hammer is spawned and the area is computed whatever the power.
        if (throwPower <= 0 && !game2Input.IsInputEnd())
            throwing = false;
        else
        {
            throwing = true;
            // The hammer is placed under this object's parent at local origin, keeping its local
            // values.
            hammerTransform = Instantiate(hammerPrefab).transform;
            hammerTransform.SetParent(transform.parent, false);
            hammerTransform.localPosition = Vector3.zero;

            GetThrowPower();
        }
    }

    /// <summary>
    /// 飛距離取得
    /// </summary>
    /// <returns></returns>
    public float GetThrowPower()
    {
        // Cleared so a throw that matches no branch does not keep a previous result.
        throwScore = 0;
        throwArea = 0;

        int point;      //パワー配列の添え字

        // For example, throwAngle 0.5 gives 45 degrees and throwPower 0.6 gives 60.
        float angle = throwAngle * 90f;
        float power = throwPower * 100f;

        // bandAngleWidth is how many degrees the chosen band spans, and minAngle is its lower
        // edge.
        float bandAngleWidth = 0f;  //補正値? # 前の角度のパワー区分と比較して角度１度が占めるパワー区分幅
        float minAngle = 0f;    //角度最小値

        //パワー区分決定
        for (point = 0; point < plaseData.Length; point++)
        {

            // With uplimits 30, 60 and 90, an angle of 45 picks point 1, with bandAngleWidth 30
            // and minAngle 30.
            if (angle <= plaseData[point].uplimit)
            {
                bandAngleWidth = (point == 0)
                    ? plaseData[point].uplimit
                    : plaseData[point].uplimit - plaseData[point - 1].uplimit;
                minAngle = (point > 0) ? plaseData[point - 1].uplimit : 0;
                break;
            }
        }

        // On a miss, throwScore holds the raw throwPower rather than a 0–1 progress.
        if (power <= plaseData[point].miss)
        {
            throwArea = 1;
            throwDirection = 0f;
            throwScore = throwPower;
            missThrow = true;
        }
        else if (power <= plaseData[point].ground)
        {
            float width = plaseData[point].ground - plaseData[point].miss;
            throwArea = 1;
            // The share of the band still above the angle: 45 degrees in a 30–60 band gives (60 -
            // 45) / 30 = 0.5.
            throwDirection = (plaseData[point].uplimit - angle) / bandAngleWidth;
            // Progress through the ground range: with miss 20 and ground 40, a power of 30 gives
            // 0.5.
            throwScore = (power - plaseData[point].miss) / width;
        }
        else if (power <= plaseData[point].mountain)
        {
            // The mountain and sea areas fix the direction at 1 and measure progress between their
            // own two thresholds.
            float width = plaseData[point].mountain - plaseData[point].ground;
            throwArea = 2;
            throwDirection = 1f;
            throwScore = (power - plaseData[point].ground) / width;
        }
        else if (power <= plaseData[point].sea)
        {
            float width = plaseData[point].sea - plaseData[point].mountain;
            throwArea = 3;
            throwDirection = 1f;
            throwScore = (power - plaseData[point].mountain) / width;
        }
        else
        {
            // The top area runs from sea up to 100, the full power scale.
            float width = 100f - plaseData[point].sea;
            throwArea = 4;
            throwDirection = 1f;
            throwScore = (power - plaseData[point].sea) / width;

            if (point < plaseData.Length - 1)
            {
                // Bands below the last lose a flat 5% in the top area.
                throwScore *= 0.95f;
            }
            else
            {
                // In the last band, angleRate goes from 0 at the band's lower edge to 1 at its
                // uplimit. Up to 5% is taken off for lower angles: in a 60–90 band at 75 degrees
                // the rate is 0.5, so 0.8 becomes 0.78.
                float angleRate = (angle - minAngle) / (plaseData[point].uplimit - minAngle);

                throwScore -= throwScore * (1f - angleRate) * 0.05f;
            }
        }

        Debug.Log("area:" + throwArea + "  range" + throwScore);

        return throwScore;
    }

    public void InGroundScore(float _scoreRate)
    {
        // Lets a caller replace the computed progress with its own rate, which CalcScore then
        // uses.
        throwScore = _scoreRate;
    }

    /// <summary>
    /// 飛距離をスコアに変換
    /// </summary>
    /// <param name="_x"></param>
    public int CalcThrowLength(float _x)
    {
        int score = 0;

        // Only the magnitude of the distance counts.
        _x = (_x < 0) ? -_x : _x;
        // For ground and miss the score comes from the distance argument: 2.5 gives 1000.
        if (throwArea <= 1)
        {
            //地上は1m＝４００スコア
            score = (int)(_x * 400f);
        }
        else if (throwArea == 2)
        {
            // Areas 2 and 3 ignore _x and use only throwScore: 0.5 gives 4500.
            score = (int)(throwScore * 9000f);

        }
        else if (throwArea == 3)
        {
            score = (int)(throwScore * 9000f);

        }
        else
        {
            // Area 4 starts at 10000, so 0.5 gives 20000.
            score = (int)(throwScore * 20000f + 10000f);
        }

        // The event type is rolled only on the first call after Initialize. Later calls with type
        // 2 re-apply the same override or bonus, so repeated calls return the same score.
        if (exEventType == -1)
        {
            exEventType = 0;
            if (throwArea >= 2)
            {
                // For this one character there is no random roll. Only a near-full top-area throw
                // at 88 degrees or more gets type 2 and 39999; anything else leaves type 0.
                if (SingletonBehaviourBase<SaveData>.Instance.SelectCharacterIndex == (int)CharaNo.FELICIA)
                {
                    if (throwArea == 4 && throwScore > 0.98f && throwAngle * 90f >= 88f)
                    {
                        score = 39999;
                        exEventType = 2;
                    }
                }
                else
                {
                    // Either flag turns any area-4 throw into type 2 with the fixed 39999.
                    if (throwArea == 4 && (OkSenpai || OkYachiyo))
                    {
                        score = 39999;
                        exEventType = 2;
                    }
                    else if (exEventType == 0)
                    {
                        // A single uniform roll in 0–1 is compared against atariLevel first, then
                        // hazureLevel.
                        float rnd = UnityEngine.Random.value;
                        if (rnd > atariLevel)
                        {
                            exEventType = (throwArea != 4) ? 2 : 1;
                        }
                        else if (rnd > hazureLevel)
                        {
                            exEventType = 1;
                        }
                        if (exEventType == 2)
                        {
                            // Type 2 adds 999: an area-3 throw at 0.5 scores 4500 + 999 = 5499.
                            score += 999;
                        }
                    }
                }
            }
        }
        else if (exEventType == 2)
        {
            // Repeats the first call's overrides so a later call returns the same value.
            if (SingletonBehaviourBase<SaveData>.Instance.SelectCharacterIndex == (int)CharaNo.FELICIA &&
                throwArea == 4 && throwScore > 0.98f && throwAngle * 90f >= 88f)
            {
                score = 39999;
            }
            else if (throwArea == 4 && (OkSenpai || OkYachiyo))
            {
                score = 39999;
            }
            else
            {
                score += 999;
            }
        }

        return score;
    }

    /// <summary>
    /// 飛距離をゲージ値に変換
    /// </summary>
    /// <param name="_x"></param>
    /// <returns>０～１</returns>
    public float ConvertDistance(float _dist)
    {
        //最大飛距離は2.6km。
        int gauge;
        // 999 steps across MAX_DISTANCE: 13328 gives 499, which returns about 0.4995.
        if (!missThrow)
            gauge = (int)((_dist / MAX_DISTANCE) * 999f);
        else
            gauge = (int)((_dist / MAX_DISTANCE) * 999f);

        // Distances past MAX_DISTANCE are capped, so the result never exceeds 1.
        if (gauge > 999)
            gauge = 999;
        return gauge / 999f;
    }

    public int CalcScore()
    {
        if (throwArea <= 1)
        { // ミス or 地上
            // The area is packed in the hundred-millions above the points, which SetBestRecord
            // decodes. Area 4 at 0.5 with no event gives 400020000. For ground, throwScore is
            // passed as the distance, so it is scaled by 400.
            return throwArea * 100000000 + CalcThrowLength(throwScore);
        }
        else
        { // 山たち
            return throwArea * 100000000 + CalcThrowLength(throwScore);
        }
    }

    //pulbic func ほか

    /// <summary>
    /// ミス判定
    /// </summary>
    /// <returns></returns>
    public bool IsMissThrow()
    {
        return missThrow;
    }

    /// <summary>
    /// 角度
    /// </summary>
    /// <returns></returns>
    public float GetThrowAngle()
    {
        return throwAngle;
    }

    /// <summary>
    /// 地形区分取得（地上1：山2：海3：宇宙4）
    /// </summary>
    /// <returns></returns>
    public int GetThrowArea()
    {
        return throwArea;
    }

    /// <summary>
    /// 方向
    /// </summary>
    /// <returns></returns>
    public float GetThrowDirection()
    {
        return throwDirection;
    }

    /// <summary>
    /// 角度設定
    /// </summary>
    /// <param name="_angle"></param>
    public void SetThrowAngle(float _angle)
    {
        throwAngle = _angle;
    }

    /// <summary>
    /// ハンマ取得
    /// </summary>
    /// <returns></returns>
    public Transform GetHammer()
    {
        return hammerTransform;
    }

    /// <summary>
    /// スクロールコンポ取得
    /// </summary>
    /// <returns></returns>
    public Game2Scroll GetGame2Scroll()
    {
        return game2Scroll;
    }

    /// <summary>
    /// 自機アニメ呼び出し
    /// </summary>
    /// <param name="_name"></param>
    /// <param name="_loop"></param>
    public void SetAnime(string _name, bool _loop = false, bool _forced = false)
    {
        // actor must already exist, which Initialize ensures. The forced variant is used when the
        // animation has to restart.
        if (!_forced)
        {
            actor.SetSpineAni(_name, _loop);
        }
        else
        {
            actor.SetSpineAniForced(_name, _loop);
        }
    }

    public void SetCharactorAnimeSpeed(float _speed)
    {
    }

    /// <summary>
    /// デバック：タイプ切り替わり時のイベント
    /// </summary>
    public void OnEventDebugExit()
    {
        // Phases are cleared before switching views so nothing keeps executing against this game.
        TerminatePhase();
        SingletonBehaviourBase<ViewManager>.Instance.Goto("ResultView");
    }

    /// <summary>
    /// デバック：タイプ切り替わり時のイベント
    /// </summary>
    public void OnEventDebugTypeChange()
    {
    }

    /// <summary>
    /// タイプ切り替わり時の処理
    /// </summary>
    private void DebugTypeChange()
    {

    }

    private void ViewControl()
    {
        // Reads game2Input, so this must not run before Initialize has created it.
        float lvlVal = game2Input.level;
        levelGague.fillAmount = lvlVal;

        // Equal to (0.5 - throwAngle) * 90: throwAngle 0 tilts the ring to 45 and 1 tilts it to
        // -45.
        angles.z = (1 - throwAngle - 0.5f) * 90;
        turndebugRectTransform.localEulerAngles = angles;

        // Quarters of the level: 0.6 falls in range 2.
        if (lvlVal <= 0.25f)
            powerRange = 0;
        else if (lvlVal <= 0.5f)
            powerRange = 1;
        else if (lvlVal <= 0.75f)
            powerRange = 2;
        else
            powerRange = 3;
    }

    /// <summary>
    /// tippingBoardUIを消す のちに影響しないよう順番大事
    /// </summary>
    private void LevelsUIOff()
    {
    }

    /// <summary>
    /// UIを初期化
    /// </summary>
    public void UIReset()
    {
        // Only the alpha changes, so the gauge objects stay active while hidden.
        angleGagueCanvasGroup.alpha = 1f;
        turnRingCanvasGroup.alpha = 1f;
        powerGaugeCanvasGroup.alpha = 1f;

    }

    /// <summary>
    /// UIを消す
    /// </summary>
    public void UIClear()
    {
        angleGagueCanvasGroup.alpha = 0f;
        turnRingCanvasGroup.alpha = 0f;
        powerGaugeCanvasGroup.alpha = 0f;
        LevelsUIOff();
    }

	/// <summary>
	/// 地上以外演出生成
	/// </summary>
	/// <returns></returns>
	public GameObject CreateEvent(int _area)
	{
        GameObject obj = null;

        // Callers must pass area 2, 3 or 4 after CalcThrowLength has set exEventType to 0–2. Any
        // other area leaves obj null before it is used below.
        if (_area == 2)
            obj = Instantiate(eventPrefab2[exEventType]);
        else if (_area == 3)
            obj = Instantiate(eventPrefab3[exEventType]);
        else if (_area == 4)
            obj = Instantiate(eventPrefab4[exEventType]);

        // Kept so TerminateEvent can destroy it and GetEventDirector can return its timeline.
        eventObject = obj;
        director = eventObject.GetComponentInChildren<PlayableDirector>();
        eventObject.transform.SetParent(eventTransform, false);
        return obj;
	}

	/// <summary>
	/// 地上以外演出削除
	/// </summary>
	public void TerminateEvent()
	{
		// The Unity object test also treats an already destroyed object as absent.
		if (eventObject)
		{
			Destroy(eventObject);
			eventObject = null;
            director = null;
		}
	}

    /// <summary>
    /// 場外演出：ディレクター変換
    /// </summary>
    public PlayableDirector GetEventDirector()
    {
        return director;
    }

    /// <summary>
    /// 背景表示切り替え
    /// </summary>
    /// <param name="_sw"></param>
    public void BGdisp(bool _sw)
    {
        allBg.SetActive(_sw);
    }

    /// <summary>
    /// ラストスコア設定
    /// </summary>
    /// <param name="_score"></param>
    public void SetLastScore(int _score)
    {
        lastScore = _score;
    }

    /// <summary>
    /// ラストスコア取得
    /// </summary>
    /// <returns></returns>
    public int GetLastScore()
    {
        return lastScore;
    }

    #region フェーズ
    /// <summary>
    /// フェーズ初期化
    /// </summary>
    private void InitializePhase()
    {
        // The order of addition is also the order in which phases execute each frame.
        gamePhase = new List<GamePhase>();

        GamePhase phase = new Game2Phase_Initialize();
        phase.SetOwner(this);
        phase.SetOnEnd(this.OnActionInitialize);
        gamePhase.Add(phase);

        phase = new Game2Phase_Prewait();
        phase.SetOwner(this);
        phase.SetOnEnd(this.OnActionPrewaitEnd);
        gamePhase.Add(phase);

        phase = new Game2Phase_Action();
        phase.SetOwner(this);
        phase.SetOnEnd(this.OnActionAction);
        gamePhase.Add(phase);

        phase = new Game2Phase_Fail();
        phase.SetOwner(this);
        phase.SetOnEnd(this.OnActionFail);
        gamePhase.Add(phase);

        phase = new Game2Phase_Throw();
        phase.SetOwner(this);
        phase.SetOnEnd(this.OnActionThrow);
        gamePhase.Add(phase);

        phase = new Game2Phase_ExThrow();
        phase.SetOwner(this);
        phase.SetOnEnd(this.OnActionExThrow);
        gamePhase.Add(phase);

        phase = new Game2Phase_Finish();
        phase.SetOwner(this);
        phase.SetOnEnd(this.OnActionFinish);
        gamePhase.Add(phase);

        phase = new Game2Phase_Exit();
        phase.SetOwner(this);
        phase.SetOnEnd(this.OnActionExit);
        gamePhase.Add(phase);

        // Starts the chain: each phase's end callback below selects the next phase.
        ChangePhase(Phase.Game2_Initialize);
    }

    /// <summary>
    /// フェーズ破棄
    /// </summary>
    private void TerminatePhase()
    {
        if (gamePhase != null)
        {
            gamePhase.Clear();
            gamePhase = null;
        }
    }

    /// <summary>
    /// フェーズイベント通知
    /// </summary>
    private void SendNotify(string _mes)
    {
        if (gamePhase == null)	return;
        for (int i = 0; i < gamePhase.Count; ++i)
        {
            gamePhase[i].NotifyEvent(_mes);
        }
    }

    /// <summary>
    /// フェーズ切り替え
    /// </summary>
    /// <param name="_phase"></param>
    private void ChangePhase(Phase _phase)
    {
        if (gamePhase == null)	return;
        for (int i = 0; i < gamePhase.Count; ++i)
        {
            gamePhase[i].NotifyChangePhase(_phase);
        }
        Debug.Log("change phase:" + _phase.ToString());
    }

    /// <summary>
    /// フェーズ更新
    /// </summary>
    private void PhaseExecute()
    {
        if (gamePhase == null)	return;
        for (int i = 0; i < gamePhase.Count; ++i)
        {
            gamePhase[i].Execute();
        }
    }

    /// <summary>
    /// 初期化終了通知
    /// </summary>
    public void OnActionInitialize()
    {
        ChangePhase(Teldavik.Phase.Game2_PreWait);
    }

    /// <summary>
    /// プレウェイト終了
    /// </summary>
    public void OnActionPrewaitEnd()
    {
        ChangePhase(Teldavik.Phase.Game2_Action);
    }

    /// <summary>
    /// 入力終了通知
    /// </summary>
	public void OnActionAction()
	{
		// No throw goes to Fail. Ground and miss use the normal throw, and areas 2 to 4 use the
		// off-field throw.
		if (throwing)
		{
			if (throwArea <= 1)
			{
				ChangePhase(Teldavik.Phase.Game2_Throw);
			}
			else
			{
				ChangePhase(Teldavik.Phase.Game2_ExThrow);
			}
		}
		else
		{
			ChangePhase(Teldavik.Phase.Game2_Fail);
		}
	}

    public void OnActionFail()
    {
        ChangePhase(Teldavik.Phase.Game2_Exit);
        // Fail records no clear; Finish records a clear.
        SingletonBehaviourBase<GameManager>.Instance.SetClearFlag(false);
    }

    /// <summary>
    /// 投げ終了
    /// </summary>
	public void OnActionThrow()
	{
        ChangePhase(Teldavik.Phase.Game2_Finish);
	}
	
	/// <summary>
	/// 投げ終了：場外
	/// </summary>
	public void OnActionExThrow()
	{
		ChangePhase(Teldavik.Phase.Game2_Finish);
	}

    /// <summary>
    /// 軌道終了
    /// </summary>
    public void OnActionFinish()
    {
        ChangePhase(Teldavik.Phase.Game2_Exit);
        SingletonBehaviourBase<GameManager>.Instance.SetClearFlag(true);
    }
    
    /// <summary>
    /// 終了
    /// </summary>
    public void OnActionExit()
    {
        // Deferred to Update rather than switching views inside the callback.
        exitFlag = true;
    }
    #endregion

    [HideInInspector]
    public bool OkSenpai;
    [HideInInspector]
    public bool OkYachiyo;

    private void SetBestRecord()
    {
        // The saved value uses the same packing as CalcScore.
        int hiscore = SingletonBehaviourBase<SaveData>.Instance.HiScoreGame2;

        // Area 1–4 becomes an index 0–3, with 0 also meaning a ground or miss record. 400020000
        // gives index 3.
        int area = hiscore / 100000000;
        area = (area > 0) ? area - 1 : area;

        // The five lowest decimal digits go to Digits 2 to 6, from ones upward: 400020000 fills
        // them with 0, 0, 0, 0, 2.
        int one = hiscore % 10;
        int ten = hiscore / 10 % 10;
        int hundred = hiscore / 100 % 10;
        int thousand = hiscore / 1000 % 10;
        int tenThousand = hiscore / 10000 % 10;

        int unitSpriteNo = (area == 0 ? 12 : 11);
        int subUnitSpriteNo = (area == 2 ? 14 : 14);

        // The initial record shows zeros in the UB font for every slot. Digits needs at least
        // eight entries.
        if (hiscore == SaveData.InitGame2HiScore)
        {
            SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(Digits[0], "UI_NumberFont_UB_" + 0);
            SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(Digits[1], "UI_NumberFont_UB_" + 0);
            Digits[1].enabled = true;
            SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(Digits[2], "UI_NumberFont_UB_" + 0);
            SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(Digits[3], "UI_NumberFont_UB_" + 0);
            SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(Digits[4], "UI_NumberFont_UB_" + 0);
            SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(Digits[5], "UI_NumberFont_UB_" + 0);
            SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(Digits[6], "UI_NumberFont_UB_" + 0);
            SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(Digits[7], "UI_NumberFont_UB_" + 0);
            Digits[7].enabled = true;
        }
        else
        {
            SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(Digits[0], "UI_NumberFont_" + unitSpriteNo);
            SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(Digits[1], "UI_NumberFont_" + subUnitSpriteNo);
            // Slot 1 shows only for index 2 or 3, and slots 6 and 7 only for index 3.
            Digits[1].enabled = (area > 1) ? true : false;
            SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(Digits[2], "UI_NumberFont_" + one);
            SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(Digits[3], "UI_NumberFont_" + ten);
            SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(Digits[4], "UI_NumberFont_" + hundred);
            SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(Digits[5], "UI_NumberFont_" + thousand);
            SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(Digits[6], "UI_NumberFont_" + tenThousand);
            SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(Digits[7],
                "UI_NumberFont_" + 13);

            Digits[6].enabled = (area == 3) ? true : false;
            Digits[7].enabled = (area == 3) ? true : false;
        }
    }

    public GameObject CreateEffect(int _state)
    {
        GameObject obj = null;

        // State 1 and above select from the character's own effects, state 0 or below the first
        // common effect.
        if (_state > 0)
        {
            obj = Instantiate(charaEffects[_state - 1]);
        }
        else
        {
            obj = Instantiate(commonEffect[0]);
        }

        // Parented to the player locator with its local transform kept. The caller owns its
        // destruction.
        obj.transform.SetParent(playerGameObject.transform, false);

        return obj;
    }

    GameObject canonEffect;
    public GameObject CreateMadoCanon()
    {
        // Remembered so DestroyCanon, and Destroy, can remove it.
        canonEffect = Instantiate(commonEffect[1]);

        canonEffect.transform.SetParent(playerGameObject.transform, false);
        return canonEffect;
    }

    public void DestroyCanon()
    {
        if (canonEffect)
        {
            Destroy(canonEffect);
            canonEffect = null;
        }
    }

    [SerializeField, Header("ベスト記録Image")]
    Image[] Digits;

    /// <summary>
    /// -1 after Initialize means no last score has been set.
    /// </summary>
    int lastScore;


    int powerRange, powerRangeOld;


}
