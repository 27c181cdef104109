/*
 * Holds the state of a play session for three mini-games: the chosen view name, the scores, a
 * clear flag, a campaign phase and a server type. It also switches the scene's effect objects on
 * and off, runs countdown coroutines that call back into the caller, and builds the player
 * character from per-game prefab arrays. StartGame resets every visual through Initialize and then
 * stores the view name. That name later decides which prefabs, which time-up object and which
 * result display are used. Both countdowns share the one crCountDown handle, so starting either
 * one stops the other, and ResetAll or hiding a time-up object stops it too.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// ゲーム管理シーンのマネージャークラスです.
/// </summary>
public class GameManager : SingletonBehaviourBase<GameManager>
{
    #region 変数 class member.
    [SerializeField]
    private GameObject timeUpGame2Obj = null;   // タイムアップゲーム2

    [SerializeField]
    private GameObject timeUpGame3Obj = null;   // タイムアップゲーム3

    [SerializeField]
    private GameObject failedObj = null;        // 失敗演出

    [SerializeField]
    private GameObject finishObj = null;        // 終了演出

    [SerializeField]
    private GameObject goalObj = null;          // 中央演出

    [SerializeField]
    private GameObject menu_Contents = null;    // メニュー

    [SerializeField]
    private GameObject startCountDown = null;   // ゲーム開始前のカウントダウン演出用

    /// <summary>
    /// Shows the time result for game 1 and game 3; DispTime picks which score to pass based on
    /// gameViewName.
    /// </summary>
    [SerializeField]
    private ActorDispTime actorDispTime = null;

    /// <summary>
    /// Shows the distance result for game 2 only.
    /// </summary>
    [SerializeField]
    private ActorDispDistance actorDispDistance = null;

    // キャラ生成用
    [SerializeField]
    private GameObject[] game1Prefabs = null;

    /// <summary>
    /// Like the game 1 array, this is indexed by SaveData.Instance.SelectCharacterIndex, so it
    /// needs an entry for every character that can be selected.
    /// </summary>
    [SerializeField]
    private GameObject[] game2Prefabs = null;

    [SerializeField]
    private GameObject[] game3Prefabs = null;

    /// <summary>
    /// FX prefabs exist only for game 1, indexed by the same character index; CreateChara reads
    /// them only when withFX is set and the view is game 1.
    /// </summary>
    [SerializeField]
    private GameObject[] game1fxPrefabs = null;

    /// <summary>
    /// The two run effects are shared by all characters and are instantiated at a local scale of
    /// 100.
    /// </summary>
    [SerializeField]
    private GameObject game1fxRun1 = null;

    [SerializeField]
    private GameObject game1fxRun2 = null;

    // メニュー表示用部品
    [SerializeField]
    private GameObject[] menuInstructions = null;

    /// <summary>
    /// Index 0 is the entry for a view that is none of the three games, and indexes 1 to 3 are
    /// games 1 to 3; the instruction array uses the same layout.
    /// </summary>
    [SerializeField]
    private GameObject[] menuTitles = null;

    /// <summary>
    /// Button arrays use index 0 for a non-game view and index 1 for any game view.
    /// </summary>
    [SerializeField]
    private GameObject[] menuButtonA = null;

    /// <summary>
    /// Shares the button index of menuButtonA.
    /// </summary>
    [SerializeField]
    private GameObject[] menuButtonB = null;

    // ゲーム制御用
    private GameBase game = null;

    /// <summary>
    /// Only stored here; Initialize and therefore StartGame reset it to null.
    /// </summary>
    public GameBase Game
    {
        get
        {
            return game;
        }
        set
        {
            game = value;
        }
    }

    public const float ResultTime1 = 7.0f;   // ゲーム画面から遷移するまでの時間
    public const float ResultTime2 = 0.0f;   // ゲーム画面から遷移するまでの時間

    /// <summary>
    /// Null until StartGame runs; it is compared against GameViewName1 to 3 to choose prefabs, the
    /// time-up object and the result score.
    /// </summary>
    private string gameViewName = null;
    /// <summary>
    /// The single running countdown coroutine, or null; both StartCountDown and StartTimeUpGame
    /// overwrite it.
    /// </summary>
    private Coroutine crCountDown = null;
    /// <summary>
    /// Callback that the countdown coroutines invoke at the moment play should start or time runs
    /// out.
    /// </summary>
    public delegate void CallBackMethod();

    // リザルト結果
    private int game1Score = 0;
    /// <summary>
    /// Game 1 and game 3 scores are times, where a lower value beats the high score; the game 2
    /// score is a distance, where a higher value beats it.
    /// </summary>
    private int game2Score = 0;
    private int game3Score = 0;

    // クリアフラグ
    private bool isGameClear = false;

    // ゲームのフェーズ
    private int gamePhase = 0;

    // サーバータイプ
    private GameManager.ServerType gameServerType = ServerType.Product;

    /// <summary>
    /// These must equal the names ViewManager reports and accepts, because DispMenu compares them
    /// with GetViewName and RetryGame passes them to Goto.
    /// </summary>
    public static readonly string     GameViewName1 = "InGame1View";
    public static readonly string     GameViewName2 = "InGame2View";
    public static readonly string     GameViewName3 = "InGame3View";

    /// <summary>
    /// Initialize resets gameServerType to Product, and nothing in this class assigns any other
    /// value.
    /// </summary>
    public enum ServerType
    {
        Development = 0,
        Staging,
        Product
    }

    // キャンペーンのフェーズ（GetGamePhase()の値）
    public static class CampaignPhase
    {
        /// <summary>
        /// These are the values meant for SetGamePhase and GetGamePhase; the field itself accepts
        /// any int.
        /// </summary>
        public const int NONE = 0;
        public const int INITIAL = 1;
        public const int OPENING = 2;
        public const int FINISHED = 3;
        public const int EXPIRED = 4;
    }

    #endregion 変数 class member.


    #region プロパティ property.




    #endregion プロパティ property.


    #region メソッド method.

    /// <summary>
    /// 初期化します.
    /// </summary>
    public void Initialize()
    {
        // Clears the game reference and the server type before hiding every visual, so a new
        // session starts with no effects left from the last one.
        game = null;
        gameServerType = ServerType.Product;
        ResetAll();
    }

    /// <summary>
    /// すべての見た目をリセットします.
    /// </summary>
    public void ResetAll()
    {
        // Each call hides its object; the failed and result displays play their jingles only when
        // shown, so a reset is silent.
        DispTimeUpGame2(false);
        DispTimeUpGame3(false);
        DispFailed(false);
        DispFinish(false);
        DispGoal(false);
        DispMenu(false);
        DispStartCountDown(false);
        DispTime(false);
        DispDistance(false);
        // DispTimeUpGame2 and DispTimeUpGame3 above have already stopped any coroutine, so this
        // check covers the case where neither needed to.
        if (crCountDown != null)
        {
            StopCoroutine(crCountDown);
            crCountDown = null;
        }
    }

    /// <summary>
    /// ゲームを開始
    /// </summary>
    public void StartGame(string name)
    {
        // The reset runs before the name is stored, so the hide calls inside it still see the
        // previous gameViewName.
        Initialize();
        gameViewName = name;
    }

    public string GetGame()
    {
        return gameViewName;
    }

    public void SetGame1Score(int score)
    {
        game1Score = score;
    }
    
    public int GetGame1Score()
    {
        return game1Score;
    }

    public void SetGame2Score(int score)
    {
        game2Score = score;
    }

    public int GetGame2Score()
    {
        return game2Score;
    }

    public void SetGame3Score(int score)
    {
        game3Score = score;
    }

    public int GetGame3Score()
    {
        return game3Score;
    }

    public void SetClearFlag(bool isClear)
    {
        isGameClear = isClear;
    }

    public bool GetClearFlag()
    {
        return isGameClear;
    }

    public void SetGamePhase(int phase)
    {
        gamePhase = phase;
    }

    public int GetGamePhase()
    {
        return gamePhase;
    }

    public GameManager.ServerType GetGameServerType()
    {
        return gameServerType;
    }

    /// <summary>
    /// ゲームをやりなおし
    /// </summary>
    public void RetryGame()
    {
        // With no game started, gameViewName is null and no view change happens.
        if (string.IsNullOrEmpty(gameViewName) == false)
        {
            ViewManager.Instance.Goto(gameViewName);
        }
    }

    /// <summary>
    /// ゲーム2のタイムアップ演出表示/非表示
    /// </summary>
    public void DispTimeUpGame2(bool flag)
    {
        if (timeUpGame2Obj != null)
        {
            timeUpGame2Obj.SetActive(flag);
        }

        // Hiding stops whichever countdown is running, including a start countdown, because both
        // share crCountDown.
        if (!flag)
        {
            if (crCountDown != null)
            {
                StopCoroutine(crCountDown);
                crCountDown = null;
            }
        }
    }

    /// <summary>
    /// ゲーム3のタイムアップ演出表示/非表示
    /// </summary>
    public void DispTimeUpGame3(bool flag)
    {
        if (timeUpGame3Obj != null)
        {
            timeUpGame3Obj.SetActive(flag);
        }

        if (!flag)
        {
            if (crCountDown != null)
            {
                StopCoroutine(crCountDown);
                crCountDown = null;
            }
        }
    }

    /// <summary>
    /// 失敗演出 表示/非表示
    /// </summary>
    public void DispFailed(bool flag)
    {
        if (failedObj != null)
        {
            failedObj.SetActive(flag);
        }

        // 失敗ジングル再生
        if (flag)
        {
            // The jingle plays only on show, so hiding through ResetAll plays no sound.
            AudioManager.Instance.PlayJingle(JINGLE.FAIL);
        }
    }

    /// <summary>
    /// 終了演出 表示/非表示
    /// </summary>
    public void DispFinish(bool flag)
    {
        if (finishObj != null)
        {
            finishObj.SetActive(flag);
        }
    }

    /// <summary>
    /// 中央演出 表示/非表示
    /// </summary>
    public void DispGoal(bool flag)
    {
        if (goalObj != null)
        {
            goalObj.SetActive(flag);
        }
    }

    /// <summary>
    /// メニュー表示/非表示
    /// </summary>
    public void DispMenu(bool flag)
    {
        // Finds the game index from the current view name. For example, "InGame2View" gives idx 2,
        // so instruction and title entry 2 are shown; the button index then collapses to 1. Any
        // other view gives idx 0 for every array. The sub-items are toggled even when flag is
        // false.
        if (menu_Contents != null)
        {
            menu_Contents.SetActive(flag);

            // ゲーム種別インデックスを調べる
            string name = ViewManager.Instance.GetViewName();
            int idx = 0;
            if (name == GameViewName1)
            {
                idx = 1;
            }
            else if (name == GameViewName2)
            {
                idx = 2;
            }
            else if (name == GameViewName3)
            {
                idx = 3;
            }

            // 説明文表示
            for (int i = 0; i < menuInstructions.Length; i++)
            {
                // Exactly one entry, the one at idx, is active; if idx is beyond the array's
                // length, every entry is hidden.
                if (i == idx)
                {
                    menuInstructions[i].SetActive(true);
                }
                else
                {
                    menuInstructions[i].SetActive(false);
                }
            }

            // ゲームタイトル表示
            for (int i = 0; i < menuTitles.Length; i++)
            {
                if (i == idx)
                {
                    menuTitles[i].SetActive(true);
                }
                else
                {
                    menuTitles[i].SetActive(false);
                }
            }

            // ボタンA表示
            if (idx > 0)
            {
                // The buttons only tell a game view (1) from a non-game view (0).
                idx = 1;
            }
            for (int i = 0; i < menuButtonA.Length; i++)
            {
                if (i == idx)
                {
                    menuButtonA[i].SetActive(true);
                }
                else
                {
                    menuButtonA[i].SetActive(false);
                }
            }

            // ボタンB表示
            for (int i = 0; i < menuButtonB.Length; i++)
            {
                if (i == idx)
                {
                    menuButtonB[i].SetActive(true);
                }
                else
                {
                    menuButtonB[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// メニュー表示/非表示
    /// </summary>
    public bool IsDispMenu()
    {
        if (menu_Contents != null)
        {
            // activeInHierarchy is false when an inactive parent hides the menu, even if
            // menu_Contents is active itself.
            return menu_Contents.activeInHierarchy;
        }

        return false;
    }
    
    /// <summary>
    /// 開始前カウントダウン演出 表示/非表示
    /// </summary>
    public void DispStartCountDown(bool flag)
    {
        if (startCountDown != null)
        {
            startCountDown.SetActive(flag);
        }
    }

    /// <summary>
    /// タイム計測結果用 表示/非表示
    /// </summary>
    public void DispTime(bool flag)
    {
        if (actorDispTime != null)
        {
            // Any view other than game 1, game 2 included, shows the game 3 score. The third
            // argument marks a new record when the time is lower; for example, 4500 against a high
            // score of 5000 gives true, and equal values give false.
            if (gameViewName == GameViewName1)
            {
                actorDispTime.DispTime(flag, game1Score, game1Score < SaveData.Instance.HiScoreGame1);
            }
            else
            {
                actorDispTime.DispTime(flag, game3Score, game3Score < SaveData.Instance.HiScoreGame3);
            }
            if (flag)
            {
                AudioManager.Instance.PlayJingle(JINGLE.CLEAR);
            }
        }
    }

    /// <summary>
    /// 飛距離計測結果用 表示/非表示
    /// </summary>
    public void DispDistance(bool flag)
    {
        if (actorDispDistance != null)
        {
            // A distance counts as a new record only when it is strictly greater than
            // HiScoreGame2.
            actorDispDistance.DispDistance(flag, game2Score, game2Score > SaveData.Instance.HiScoreGame2);
            if (flag)
            {
                AudioManager.Instance.PlayJingle(JINGLE.CLEAR);
            }
        }
    }

    /// <summary>
    /// ゲーム開始前の演出(カウントダウン)
    /// </summary>
    public void StartCountDown(CallBackMethod callBackMethod)
    {
        // The countdown object is shown before the coroutine starts, and any earlier countdown is
        // stopped so that two callbacks cannot fire.
        DispStartCountDown(true);
        if (crCountDown != null)
        {
            StopCoroutine(crCountDown);
        }
        crCountDown = StartCoroutine(this.WaitCountDown(callBackMethod));
    }

    /// <summary>
    /// Timeline in seconds: at 0 the object is shown; at 1, 2 and 3 a count sound plays; at 4 the
    /// start sound plays and the callback runs; at 5 the object is hidden. WaitForSeconds uses
    /// scaled time, so a Time.timeScale of 0 freezes it.
    /// </summary>
    private IEnumerator WaitCountDown(CallBackMethod callBackMethod)
    {
        // カウント準備1秒
        yield return new WaitForSeconds(1f);

        // カウントダウン3秒分
        for (int i = 0; i < 3; i++)
        {
            AudioManager.Instance.PlaySE(SE.COUNT_DOWN);
            yield return new WaitForSeconds(1f);
        }

        AudioManager.Instance.PlaySE(SE.START);
        callBackMethod();

        yield return new WaitForSeconds(1f);

        DispStartCountDown(false);
    }
    
    /// <summary>
    /// タイムアップゲームの演出(カウントダウン)
    /// </summary>
    public void StartTimeUpGame(CallBackMethod callBackMethod)
    {
        // Any view that is not game 2, including game 1, uses the game 3 time-up object.
        if (gameViewName == GameViewName2)
        {
            DispTimeUpGame2(true);
        }
        else
        {
            DispTimeUpGame3(true);
        }
        if (crCountDown != null)
        {
            StopCoroutine(crCountDown);
        }
        crCountDown = StartCoroutine(this.WaitTimeUpGame(callBackMethod));
    }

    /// <summary>
    /// Count sounds play at 0, 1, 2, 3 and 4 seconds. At 5 the alert sounds and the callback runs,
    /// and at 9 the object is hidden. Hiding also clears crCountDown.
    /// </summary>
    private IEnumerator WaitTimeUpGame(CallBackMethod callBackMethod)
    {
        // カウントダウン5秒分
        for (int i = 0; i < 5; i++)
        {
            AudioManager.Instance.PlaySE(SE.COUNT_DOWN);
            yield return new WaitForSeconds(1f);
        }

        AudioManager.Instance.PlaySE(SE.ALERT);
        callBackMethod();

        yield return new WaitForSeconds(4f);

        // The view name is read again when hiding, so the object hidden matches the current
        // gameViewName, not the one used when showing.
        if (gameViewName == GameViewName2)
        {
            DispTimeUpGame2(false);
        }
        else
        {
            DispTimeUpGame3(false);
        }
    }

    
    // キャラ生成
    public ActorChara CreateChara(bool withFX,
                                  Transform trans,
                                  float x = 0.0f,
                                  float y = 0.0f,
                                  float z = 0.0f)
    {
        // The character prefab comes from the current view's array at
        // SaveData.Instance.SelectCharacterIndex. If no view matches, prefab stays null and the
        // result is an empty "Player" object carrying only ActorChara.
        GameObject  prefab      = null;
        GameObject  prefabfx    = null;
        if (gameViewName == GameViewName1)
        {
            prefab = game1Prefabs[SaveData.Instance.SelectCharacterIndex];
            if (withFX) prefabfx = game1fxPrefabs[SaveData.Instance.SelectCharacterIndex];
        }
        else if (gameViewName == GameViewName2)
        {
            prefab = game2Prefabs[SaveData.Instance.SelectCharacterIndex];
        }
        else if (gameViewName == GameViewName3)
        {
            prefab = game3Prefabs[SaveData.Instance.SelectCharacterIndex];
        }

        ActorChara  actorChara  = null;

        GameObject  go  = new GameObject("Player");
        if (go != null)
        {
            // The parent is set through transform.parent, which keeps the world position; the
            // local position and scale are set explicitly at the end.
            go.transform.parent = trans;
            actorChara = go.AddComponent<ActorChara>();

            // スポーンアニメをInstantiate
            if (prefab != null)
            {
                GameObject   charaObj = GameObject.Instantiate(prefab);
                if (charaObj != null)
                {
                    charaObj.transform.parent           = go.transform;
                    charaObj.transform.localPosition    = Vector3.zero;
                    charaObj.transform.localScale       = Vector3.one;
                }
                if (actorChara != null)
                {
                    // Called only after the character instance is parented under go.
                    actorChara.FindSpineAni();
                }
            }


            // Only game 1 fills prefabfx, so in practice this block runs only for game 1 with
            // withFX true. It attaches the special effect and both run effects to ActorChara.
            if (withFX && prefabfx != null)
            {
                GameObject   fxObj = GameObject.Instantiate(prefabfx);
                if (fxObj != null)
                {
                    fxObj.transform.parent           = go.transform;
                    fxObj.transform.localPosition    = Vector3.zero;
                    fxObj.transform.localScale       = Vector3.one;
                }
                if (actorChara != null)
                {
                    actorChara.SetEffectSpecial(fxObj);
                }

                fxObj = GameObject.Instantiate(game1fxRun1);
                if (fxObj != null)
                {
                    fxObj.transform.parent           = go.transform;
                    fxObj.transform.localPosition    = Vector3.zero;
                    fxObj.transform.localScale       = Vector3.one;
                    // This overrides the unit scale set on the line above.
                    fxObj.transform.localScale       = new Vector3 (100f, 100f, 100f);
                }
                if (actorChara != null)
                {
                    actorChara.SetEffectDash1(fxObj);
                }

                fxObj = GameObject.Instantiate(game1fxRun2);
                if (fxObj != null)
                {
                    fxObj.transform.parent           = go.transform;
                    fxObj.transform.localPosition    = Vector3.zero;
                    fxObj.transform.localScale       = Vector3.one;
                    fxObj.transform.localScale       = new Vector3 (100f, 100f, 100f);
                }
                if (actorChara != null)
                {
                    actorChara.SetEffectDash2(fxObj);
                }
            }

            // Applied last, so x, y and z are offsets relative to trans.
            go.transform.localPosition    = new Vector3(x, y, z);
            go.transform.localScale       = Vector3.one;
        }

        return  actorChara;
    }

    // メニューボタンを押した
    public void OnClickMenuButton()
    {
        AudioManager.Instance.PlaySE(SE.OK);

        DispMenu(true);
    }
    
    // 閉じるボタンを押した
    public void OnClickCloseButton()
    {
        AudioManager.Instance.PlaySE(SE.CANCEL);

        DispMenu(false);
    }

    // ホームに戻るボタンを押した
    public void OnClickHomeButton()
    {
        AudioManager.Instance.PlaySE(SE.OK);

        DispMenu(false);
        // Scaled time stops before leaving for the home view, which also freezes any countdown
        // that waits on WaitForSeconds.
        Time.timeScale = 0.0f;
        ViewManager.Instance.Goto("HomeView");
    }

    // やりなおすボタンを押した
    public void OnClickRetryButton()
    {
        AudioManager.Instance.PlaySE(SE.OK);

        // The mask panel is turned on before the view change that RetryGame requests.
        ViewManager.Instance.SetMaskPanel(true);
        RetryGame();
    }

    #endregion メソッド method.
}
