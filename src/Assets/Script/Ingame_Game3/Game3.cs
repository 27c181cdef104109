/*
 * Runs a shooting minigame with one randomly chosen boss, which is kept as enemyList[0], a group
 * of minions, the player character and a chain of phase objects. Each phase's end callback
 * advances the game through ChangePhase, which broadcasts the new phase to every phase object. The
 * phases call back into this class to spawn minions on a timetable, create shots and effects, and
 * read per-character parameters indexed by the selected character. Score digits are redrawn every
 * Update. A run ends with the clear time in hundredths as the score, or 9999 on failure. The EXTRA
 * fields count kills, hits and boss attacks for special conditions tied to a character and boss
 * type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Teldavik;

/// <summary>
/// Per-character tuning; the parameters array is indexed directly by SaveData.SelectCharacterIndex.
/// </summary>
[System.Serializable]
public class Game3Param{
    // 矢かの魔法か
    public bool arrow;

    // 火力補正
    public float power;

    // 弾速補正
    public float speed;

    // 攻撃時効果音
    public SE attackSE;

    // 範囲
    public float radius;

    // 多段
    public int multi;
}

public class Game3 : GameBase
{
    List<GamePhase> gamePhase;
    bool exitFlag;

    /// <summary>
    /// Animator that receives the background triggers from BGchange.
    /// </summary>
    [SerializeField]
    [HeaderAttribute("悪プルアニメ")]
    Animator animCtrl;

    [SerializeField]
    [HeaderAttribute("gameUI")]
    GameObject UIroot;

    [SerializeField]
    [HeaderAttribute("インジケータ")]
    CanvasGroup indicator;

    [SerializeField]
    Image[] hiScore;

    [SerializeField]
    Image[] myScore;

    // 魔法prefab
    [SerializeField]
    [HeaderAttribute("ショットprefabキャラ順")]
    private GameObject[] shotPrefab;

    [SerializeField]
    [HeaderAttribute("ヒットエフェクトprefabキャラ順")]
    private GameObject hitPrefab;

    [SerializeField]
    [HeaderAttribute("死亡エフェクト")]
    private GameObject destroyPrefab;

    [SerializeField]
    [HeaderAttribute("スカエフェクト")]
    private GameObject missShotEffect;

    /// <summary>
    /// キャラ別パラメータ
    /// </summary>
    [SerializeField]
    [HeaderAttribute("キャラ別パラメータ")]
    public Game3Param[] parameters;

    // キャラクタポップ位置
    [SerializeField]
    [HeaderAttribute("キャラクタマーカー")]
    GameObject playerGameObject;

    // 弾発射指示位置
    [SerializeField]
    [HeaderAttribute("弾位置")]
    private Transform hardPoint;

    // 火力
    [SerializeField]
    [HeaderAttribute("火力")]
    public float attackPowerBase;

    // マジョのHP
    [SerializeField]
    [HeaderAttribute("マジョのHP")]
    public float[] WitchHitpoint;

    // ザコHP
    [SerializeField]
    [HeaderAttribute("雑魚のHP")]
    public float[] MinionHitpoint;

    // 雑魚補正値（弾が近い場合）
    [SerializeField]
    [HeaderAttribute("雑魚係数：近")]
    public float[] damageRateNear;

    // 雑魚補正値（弾が遠い場合）
    [SerializeField]
    [HeaderAttribute("雑魚係数：遠")]
    public float[] damageRateFar;

    // ザコ湧きインターバル
    [SerializeField]
    [HeaderAttribute("雑魚わき待ち")]
    public float respownWait;

    // ザコ同時上限
    [SerializeField]
    [HeaderAttribute("雑魚わき同時上限")]
    public int respownMaxCount;

    // ザコ発生テーブル
    [SerializeField]
    [HeaderAttribute("発生時間イインチョウ")]
    int[] respownTable;

    /// <summary>
    /// Spawn timetables for the other two boss types; respownTables points at the one matching
    /// enemyType.
    /// </summary>
    [SerializeField]
    [HeaderAttribute("発生時間イキガミ")]
    int[] respownTable2;

    [SerializeField]
    [HeaderAttribute("発生時間ワルプルギス")]
    int[] respownTable3;

    /// <summary>
    /// Entry n is the number of minions to spawn once n seconds of game time have passed.
    /// </summary>
    int[] respownTables;

    [SerializeField]
    [HeaderAttribute("ノックバック幅")]
    float[] knockBack;

    // エフェクト
    [SerializeField]
    [HeaderAttribute("エフェクト")]
    GameObject[] effectPrefab;

    // ボスキャラ
    [SerializeField]
    GameObject[] witchPrefab;

    // ザコキャラ
    [SerializeField]
    GameObject[] minionPrefab;

    // キャラクタ生成位置
    [SerializeField]
    UnityEngine.Vector3[] enemyPosition;

    // キャラクタ初期表示待ち時に向かう座標
    [SerializeField]
    UnityEngine.Vector3[] enemyPositionTo;

    /// <summary>
    /// Boss type chosen at random in Initialize (0, 1 or 2); it indexes the witch, minion and
    /// hitpoint arrays and selects the spawn table.
    /// </summary>
    int enemyType;

    // ミニオン
    List<Game3Minion> minions = new List<Game3Minion>();

    // エネミーリスト
    List<Game3Enemy> enemyList;

    ActorChara actor; // プレイヤーアクタ

    float clearTime;
    /// <summary>
    /// Last values drawn by UpdateScore; -1 forces the first redraw.
    /// </summary>
    int oldHi;
    int oldScore;

    /// <summary>
    /// Size of the initial group: the boss plus 14 minions fill enemyList with 15 entries.
    /// </summary>
    int minionMax;

    [SerializeField]
    [HeaderAttribute("基本クールタイム")]
    float charactorCoolTime = 0.5f;

    [SerializeField]
    [HeaderAttribute("弾の速度")]
    public float allowSpeed = 60;

    #region EXTRA
    bool IsMadoka;
    bool IsHomura;
    bool IsIroha;
    bool IsSana;
    bool IsKyoko;

    int witchShot;  //マジョがプレイヤーを攻撃した回数
    int zakoKill;   //雑魚を何体倒したか
    bool zakoHit;   //マジョ出現後雑魚を1体でも倒したか
    int zakoMax;

    /// <summary>
    /// Set when a minion spawns while enemyList already holds 20 or more entries and no minion has
    /// been defeated yet.
    /// </summary>
    bool zakoStock; 　//雑魚が20体出現済みの場合

    int sanaCount;
    bool sanaZako;   //雑魚を倒して撃破
    bool sanaWitch;  //マジョに攻撃して撃破
    /// <summary>
    /// Hit sequence for the Sana condition: 1 for a minion, 2 for the boss, 0 for a miss, filled in
    /// call order up to 40 entries.
    /// </summary>
    int[] hitList;
    #endregion
    public override void Initialize()
    {
        base.Initialize();

        exitFlag = false;

        // フェーズ構築
        InitializePhase();


        // UI表示
        UIrootDisp(true);
        // Flooring a float in 0 to 2.999 gives 0, 1 or 2 with about equal chance.
        enemyType = Mathf.FloorToInt(Random.Range(0, 2.999f));
        switch (enemyType)
        {
            case 0: respownTables = respownTable; break;
            case 1: respownTables = respownTable2; break;
            case 2: respownTables = respownTable3; break;
        }

        int charaIndex = SingletonBehaviourBase<SaveData>.Instance.SelectCharacterIndex;
        // Each extra condition can be met only with one character against one specific boss type.
        IsHomura = charaIndex == (int)CharaNo.HOMURA && enemyType==2;
        IsIroha= charaIndex == (int)CharaNo.IROHA && enemyType==1;
        IsKyoko= charaIndex == (int)CharaNo.KYOKO && enemyType==0;
        IsMadoka= charaIndex == (int)CharaNo.MADOKA && enemyType==2;
        IsSana = charaIndex == (int)CharaNo.SANA && enemyType == 1;
        

        minionMax = 15;
        // 雑魚リストを生成する為に必要なフィールドメンバ系を初期化
        enemyList = new List<Game3Enemy>();

        //　ボスキャラを生成
        GameObject witchObject = Instantiate(witchPrefab[enemyType]);
        // The boss is added first, so GetWitchHpPer and IsWitchLive can rely on it being at index
        // 0.
        witchObject.transform.SetParent(this.transform.parent, false);
        witchObject.transform.localPosition = enemyPosition[0];
        Game3Enemy witchEnemy = witchObject.GetComponent<Game3Enemy>();
        witchEnemy.Setowner(this);
        LinkEnemy(witchEnemy);
        witchEnemy.SetHp(WitchHitpoint[enemyType]);
        

        // ザコキャラを生成
        for (int i = 1; i < minionMax; i++)
        {
            Game3Minion newMinion = CreateMinion();

            // 適当なアニメーションを指定
            AnimatorStateInfo nodeInfo = newMinion.mecanim.GetCurrentAnimatorStateInfo(0);
            // Each minion starts its current animation at a different normalized time (1/15, 2/15
            // and so on), so the group does not animate in step.
            newMinion.mecanim.Play(nodeInfo.fullPathHash, 0,(float)i / (float)minionMax);
            SetMinionPosition(newMinion);
        }

        // キャラチェンジここから
        actor = SingletonBehaviourBase<GameManager>.Instance.CreateChara(false, playerGameObject.transform);
        actor.SetOrderInLayer(8);
        SetAnime("stand", true);

        // エクストラ判定初期化
        ExtraInit();

        // スコア系クリア
        oldHi = -1;
        // -1 never matches a real value, so the UpdateScore call below draws both counters.
        oldScore = -1;
        clearTime = 0.0f;
        UpdateScore();

        Dispindicator(true);

        if (enemyType == 2)
        {
            BGchange(GAME2BG.BG_WAL);
        }
        else
        {
            BGchange(GAME2BG.BG_SET_NORMAL);
        }
    }
    public override void Destroy()
    {
        base.Destroy();

        exitFlag = false;
        // 雑魚
        for (int i = 0; i < enemyList.Count; i++)
        {
            // Entries may already be null or destroyed, so each one is checked before it is
            // destroyed.
            if (!(enemyList[i] == null))
            {
                GameObject.Destroy(enemyList[i].gameObject);
                enemyList[i] = null;
            }
        }
        enemyList.Clear();

        // キャラチェンジのアクタ
        if (!(actor == null))
        {
            GameObject.Destroy(actor.gameObject);
            actor = null;
        }
    }
    void Update()
    {
        PhaseExecute();
        UpdateScore();

        // The exit is handled here, after the phases and score have run for the frame.
        if (exitFlag)
        {
            exitFlag = false;
            OnEventDebugExit();
        }
    }

    public void Dispindicator(bool _sw)
    {
        indicator.alpha = (_sw == false) ? 0 : 1;
    }

    #region EXTRA_REAL
    public bool CheckExtraMadoka()
    {
        return IsMadoka;
    }

    public bool CheckExtraHomura()
    {
        // Met when no minion has been defeated and the boss is at or below 79 percent health.
        return ((zakoKill == 0) && (GetWitchHpPer() <= 0.79f)) && IsHomura;
    }

    public bool CheckExtraIroha()
    {
        // Needs at least 16 minion kills and no WitchShot calls.
        return ((zakoKill >= 16) && (witchShot == 0)) && IsIroha;
    }

    public bool CheckExtraKyoko()
    {
        // Needs the 20-entry crowd flag, at least 10 kills and no WitchShot calls.
        return (zakoStock && (zakoKill >= 10) && (witchShot == 0)) && IsKyoko;
    }

    public bool CheckExtraSana()
    {
        // The first 17 recorded hits must alternate minion and boss, starting and ending with a
        // minion; any miss or repeat in that range fails the condition.
        int[] sanaCheck = { 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1, 2, 1 };
        bool sanaAnswer = true;

        for (int i = 0; i < sanaCheck.Length; ++i)
        {
            if (hitList[i] != sanaCheck[i])
                sanaAnswer = false;
        }

        sanaAnswer = sanaAnswer && IsSana;

        return sanaAnswer;
    }



    public void ExtraInit()
    {
        witchShot = 0;
        zakoKill = 0;
        zakoHit = false;
        zakoStock = false;

        sanaCount = 0;
        sanaZako = false;
        sanaWitch = false;
        // Forty slots; the Sana recorders stop adding entries once all are used.
        hitList = new int[40];
    }

    public void WitchShot()
    {
        witchShot++;
    }

    public void ZakoKill()
    {
        zakoKill++;
    }

    public void ZakoHit()
    {
        zakoHit = true;
    }

    public void SanaZakoHit()
    {
        // Outside the Sana condition nothing is recorded.
        if (!IsSana || sanaCount >= hitList.Length)
            return;
        else
        {
            hitList[sanaCount] = 1;
            ++sanaCount;
        }
    }

    public void SanaWitchHit()
    {
        if (!IsSana || sanaCount >= hitList.Length)
            return;
        else
        {
            hitList[sanaCount] = 2;
            ++sanaCount;
        }
    }

    public void SanaMissHit()
    {
        if (!IsSana || sanaCount >= hitList.Length)
            return;
        else
        {
            hitList[sanaCount] = 0;
            ++sanaCount;
        }

    }

    #endregion

    // BG変更
    public void BGchange(GAME2BG type)
    {
        if (animCtrl)
        {
            switch (type)
            {
                case GAME2BG.BG_NORMAL: animCtrl.SetTrigger("BG_OUT"); break;
                case GAME2BG.BG_WAL: animCtrl.SetTrigger("BG_IN"); break;
                case GAME2BG.BG_SET_NORMAL: animCtrl.SetTrigger("SET_NORMAL"); break;
                case GAME2BG.BG_SET_WAL: animCtrl.SetTrigger("SET_WAL"); break;
            }
        }
    }

    // ザコ発生処理初期化
    public void InitMinionGenerator()
    {
        // Resets the spawn timetable so reading starts again at entry 0.
        wait = 0f;
        interval = 0f;

        state = 0;
        birthCount = 0;
        nextBirth = 0f;
    }
    float wait;
    float interval;
    float nextBirth;

    /// <summary>
    /// 雑魚キャラの発生
    /// </summary>
    public void MinionGenerator(float _time)
    {
        // When game time reaches nextBirth, one table entry is read and nextBirth moves to the
        // next whole second. For example, a table of {0, 3} spawns nothing at 0 seconds and three
        // minions once 1 second has passed.
        if(nextBirth <= _time)
        {
            if(respownTables != null && respownTables.Length > nextBirth)
            {
                tblIdx = (int)nextBirth;
                birthCount = respownTables[tblIdx];
                nextBirth = (float)(tblIdx+1); // 標準をスタート時間とする
                // A non-zero entry starts a burst. Because interval is set to 0, the first minion
                // appears this frame, and a newly read entry replaces any count still waiting.
                if(birthCount > 0)
                {
                    state = 1;
                    interval = 0f;
                }
            }
        }

        switch (state)
        {
            case 0:break;
            case 1:
                // 敵の発生
                interval -= Time.deltaTime;
                if (interval <= 0.0f)
                {
                    CreateMinion(true);
                    birthCount--;

                    if (!zakoHit && enemyList.Count >= 20)
                    {
                        if (enemyList.Count >= 20 && !zakoHit)
                        {
                            zakoStock = true;
                        }
                    }

                    // 残りが0になったらフェーズ終了
                    if (birthCount <= 0)
                    {
                        state = 0;
                    }
                    // まだ発生しそうだったら時間を加算して継続だよん
                    else
                    {
                        // Remaining minions of a burst appear 0.2 seconds apart.
                        interval += 0.2f;
                    }
                }
                break;
        }
    }
    int state;
    int birthCount;
    int tblIdx;

    /// <summary>
    /// 雑魚キャラの出現をセットする
    /// </summary>
    /// <param name="_minion"></param>
    void SetMinionPosition(Game3Minion _minion)
    {
        if (_minion == null) return;

        // 位置のランダム化
        UnityEngine.Vector3 v;
        // Picks a point on the lower half-ellipse: angle 0 to 180 degrees and a radius factor of
        // 0.1 to 1.0. For example, angle 90 with factor 1 gives (0, -260, -1).
        float angle = Random.value * 180f;
        float rnd = Random.value * 0.9f + 0.1f;
        float x = UnityEngine.Mathf.Cos(angle * Mathf.Deg2Rad) * 400 * rnd;
        float y = UnityEngine.Mathf.Sin(angle * Mathf.Deg2Rad) * 100 * rnd;

        v.x = x;
        v.y = -y - 160f;
        // Minions placed lower on screen get a smaller z than those placed higher.
        v.z = -y * 0.01f;
        _minion.transform.localPosition = v;
    }

    /// <summary>
    /// 雑魚キャラの生成
    /// </summary>
    public Game3Minion CreateMinion(bool _fall = false)
    {
        // 生成位置を出現エリア中にランダムにずらす

        GameObject minionObject = null;

        minionObject = Instantiate(minionPrefab[enemyType]);
        minionObject.transform.SetParent(this.transform.parent, false);

        Game3Minion minion = minionObject.GetComponent<Game3Minion>();
        SetMinionPosition(minion);

        // 登場処理
        minion.Initialize(_fall);
        minion.Setowner(this);
        LinkEnemy(minion);

        // 体力
        minion.SetHp(MinionHitpoint[enemyType]);

        return minion;
    }

    /// <summary>
    /// 敵の破棄依頼
    /// </summary>
    /// <param name="_target"></param>
    public void DestroyMinion(Game3Enemy _target)
    {
        // Removes the enemy from the list before destroying it, so list counts used for damage and
        // spawning go down at once.
        enemyList.Remove(_target);
        Destroy(_target.gameObject);
    }

    /// <summary>
    /// 敵をリストにぶちこむ
    /// </summary>
    /// <param name="enemy"></param>
    void LinkEnemy(Game3Enemy enemy)
    {
        enemyList.Add(enemy);
    }

    // プレイヤーの位置を中央に移動する
    public void PlayerPositionCenter()
    {
        if (actor)
        {
            actor.transform.position = new Vector3(0, -300, 0);
        }
    }

    public GameObject CreateEffect(int idx)
    {
        GameObject newObject = Instantiate(effectPrefab[idx]);
        if (newObject)
        {
            newObject.transform.SetParent(this.transform.parent, false);
        }
        return newObject;
    }

    public void UIrootDisp(bool _sw)
    {
        if (!UIroot)
        {
            return;
        }
        UIroot.SetActive(_sw);
    }

    // クリアタイムをセットしてUI側に反映する
    public void SetClearTime(float _time)
    {
        clearTime = _time;
    }

    // クリアタイムを取得する
    public float GetClearTime()
    {
        return clearTime;
    }

    // 敵のオフ演出を行わせる
    public void EnemyOff()
    {
        for (int i = 0; i < enemyList.Count; i++)
        {
            if (enemyList[i] != null)
            {
                enemyList[i].gameObject.SetActive(false);
            }
        }
    }

    // プレイヤーの状態をリセットする
    public void PlayerReset()
    {
        actor.transform.localPosition = Vector3.zero;
    }

    // エネミーリスト（[0]がボス）
    public List<Game3Enemy> GetEnemyList()
    {
        return enemyList;
    }

    // ボスが生存しているか
    public bool IsWitchLive()
    {
        // Relies on the boss staying at enemyList[0].
        return enemyList[0].IsLive();
    }

    public float GetWitchHpPer()
    {
        return enemyList[0].GetHpPer();
    }

    // 任意のアニメーションに切り替える
    public void SetAnime(string _name, bool _loop = false, bool _forced = false)
    {
        actor.SetSpineAniForced(_name, _loop);
    }

    /// <summary>
    /// 矢かの魔法か
    /// </summary>
    public bool IsArrowType()
    {
        return parameters[SingletonBehaviourBase<SaveData>.Instance.SelectCharacterIndex].arrow;
    }

    /// <summary>
    /// 攻撃範囲
    /// </summary>
    public float AttackRadius()
    {
        float _rad = parameters[SingletonBehaviourBase<SaveData>.Instance.SelectCharacterIndex].radius;
        // A radius of zero or less is treated as 1.
        _rad = (_rad <= 0) ? 1 : _rad;
        return _rad;
    }

    /// <summary>
    /// 連射系(多段)
    /// </summary>
    public int AttackMultihit()
    {
        int multi = parameters[SingletonBehaviourBase<SaveData>.Instance.SelectCharacterIndex].multi;
        // A hit count of zero or less is treated as 1.
        multi = (multi <= 0) ? 1 : multi;
        return multi;
    }

    /// <summary>
    /// キャラクタの攻撃位置を設定する
    /// </summary>
    public void SetAttackPosition(Vector3 _worldPos)
    {
        _worldPos.x += 200;
        _worldPos.y -= 200;
        _worldPos.z -= 0.1f;
        actor.transform.position = _worldPos;
    }

    /// <summary>
    /// クールタイムの取得
    /// </summary>
    public float GetCharactorCoolTime()
    {
        // The base cool time is divided by the character's speed, so a speed of 2 with the default
        // 0.5 gives 0.25 seconds between shots.
        return charactorCoolTime / parameters[SingletonBehaviourBase<SaveData>.Instance.SelectCharacterIndex].speed;
    }

    /// <summary>
    /// 攻撃力の取得
    /// キャラクタ毎に多少調整されている
    /// </summary>
    public float GetCharactorAttackPower()
    {
        return attackPowerBase * parameters[SingletonBehaviourBase<SaveData>.Instance.SelectCharacterIndex].power;
    }

    /// <summary>
    /// キャラクタ別攻撃効果音の再生
    /// </summary>
    public void PlayAttackSe()
    {
        SE _se = parameters[SingletonBehaviourBase<SaveData>.Instance.SelectCharacterIndex].attackSE;
        if (_se == SE.NONE) return;

        SingletonBehaviourBase<AudioManager>.Instance.PlaySE(_se);
    }

    /// <summary>
    /// 魔法生成
    /// </summary>
    public Game3Arrow CreateArrow( bool _arrow = true, bool _fake = false )
    {
        GameObject newObject = Instantiate(shotPrefab[SingletonBehaviourBase<SaveData>.Instance.SelectCharacterIndex]);
        newObject.transform.SetParent(this.transform.parent, false);
        // Places the shot at an offset from the player so it starts at the character's hand.
        newObject.transform.position = actor.transform.position + new Vector3(-60, 120, -0.2f); // 手持ちの画像の位置調整
        Game3Arrow arrow = newObject.GetComponent<Game3Arrow>();
        arrow.SetOwner(this);
        arrow.SetType( _arrow, _fake );
        return arrow;
    }

    /// <summary>
    /// 破壊時エフェクト生成
    /// </summary>
    public GameObject CreateDestroyEffect()
    {
        GameObject newObject = Instantiate(destroyPrefab);
        newObject.transform.SetParent(this.transform.parent, false);
        return newObject;
    }
    public GameObject CreateHitEffect()
    {
        GameObject newObject = Instantiate(hitPrefab);
        newObject.transform.SetParent(transform.parent, false);
        return newObject;
    }
    
    /// <summary>
    /// スカエフェクト生成
    /// </summary>
    public GameObject CreateMissEffect()
    {
        GameObject newObject = Instantiate(missShotEffect);
        newObject.transform.SetParent(transform.parent, false);
        return newObject;
    }

    /// <summary>
    /// 攻撃力に対する倍率
    /// </summary>
    public float MinionCountDamageRate()
    {
        // The index is the enemy count minus one, clamped to 0 to 19; with the starting 15 entries
        // it is 14.
        int Index = enemyList.Count - 1;
        Index = Index < 0 ? 0 : (Index > 19 ? 19 : Index);

        // 矢の場合近い距離で使用した方が強い
        if (IsArrowType())
        {
            return damageRateFar[Index];
        }

        // 矢ではないので、遠い方が強い
        return damageRateNear[Index];
    }


    /// <summary>
    /// ノックバック量の取得
    /// </summary>
    public float GetKnockBack()
    {
        int idx = 0;
        // The rate is scaled by 0.01 and bucketed: 0.8 and above gives knockBack[0], 0.5 and above
        // gives knockBack[1], lower values give knockBack[2]. For example, a rate of 60 gives 0.6,
        // so knockBack[1].
        float per = MinionCountDamageRate() * 0.01f;
        if (per >= 0.8f)
        {
            idx = 0;
        }
        else if (per >= 0.5f)
        {
            idx = 1;
        }
        else
        {
            idx = 2;
        }

        return knockBack[idx];
    }

    void UpdateScore()
    {
        if (hiScore == null) return;
        if (myScore == null) return;

        // ハイスコア
        int hi = SingletonBehaviourBase<SaveData>.Instance.HiScoreGame3;

        // 最低スコアの場合描き換えない
        if (hi == SaveData.InitGame3HiScore)
        {
            for (int i = 0; i < hiScore.Length; i++)
            {
                SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(hiScore[i], "UI_NumberFont_UB_0");
            }
        }
        else
        {
            if (hi != oldHi)
            {
                int hiValue = hi;
                // Digits are written from the lowest place: with four images, 1234 puts 4 in
                // hiScore[0] and 1 in hiScore[3]; higher digits that do not fit are dropped.
                for (int i = 0; i < hiScore.Length; i++)
                {
                    SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(hiScore[i], "UI_NumberFont_" + (hi % 10));
                    hi /= 10;
                }
                oldHi = hiValue;
            }
        }

        // 記録
        // 桁押し出し、スコアファイルに記録しているのが1/100～なので100倍する
        int ct = (int)(clearTime * 100);
        if (ct != oldScore)
        {
            int ctValue = ct;
            for (int i = 0; i < myScore.Length; i++)
            {
                SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(myScore[i], "UI_NumberFont_" + (ct % 10));
                ct /= 10;
            }
            oldScore = ctValue;
        }
    }

    // デバッグ用　リザルトへジャンプ
    public void OnEventDebugExit()
    {
        SingletonBehaviourBase<ViewManager>.Instance.Goto("ResultView");
    }

    //　フェーズ
    /// <summary>
    ///　フェーズの構築
    /// </summary>
    void InitializePhase()
    {
        gamePhase = new List<GamePhase>();
        GamePhase p;

        // 初期化
        p = new Teldavik.Ingame_Game3.Game3Phase_Initialize();
        p.SetOwner(this);
        p.SetOnEnd(OnActionInitialize);
        gamePhase.Add(p);

        // 開始待ち
        p = new Teldavik.Ingame_Game3.Game3Phase_Prewait();
        p.SetOwner(this);
        p.SetOnEnd(OnActionPrewaitEnd);
        gamePhase.Add(p);

        // 行動中
        p = new Teldavik.Ingame_Game3.Game3Phase_Action();
        p.SetOwner(this);
        p.SetOnEnd(OnActionAction);
        gamePhase.Add(p);

        // 負け演出
        p = new Teldavik.Ingame_Game3.Game3Phase_Fail();
        p.SetOwner(this);
        p.SetOnEnd(OnActionFail);
        gamePhase.Add(p);

        // 勝ち演出
        p = new Teldavik.Ingame_Game3.Game3Phase_Finish();
        p.SetOwner(this);
        p.SetOnEnd(OnActionFinish);
        gamePhase.Add(p);

        // exit宣言
        p = new Teldavik.Ingame_Game3.Game3Phase_Exit();
        p.SetOwner(this);
        p.SetOnEnd(OnActionExit);
        gamePhase.Add(p);

        // オープニングフェーズから
        ChangePhase(Phase.Game3_Initialize);
    }
    /// <summary>
    ///　フェーズの削除
    /// </summary>
    void TerminatePhase()
    {
        if (gamePhase != null)
        {
            gamePhase.Clear();
            gamePhase = null;
        }
    }
    /// <summary>
    /// フェーズの状態遷移(通知するだけです)
    /// </summary>
    void SendNotify(string _mes)
    {
        if (gamePhase == null) return;
        for (int i = 0; i < gamePhase.Count; i++)
        {
            gamePhase[i].NotifyEvent(_mes);
        }
    }
    /// <summary>
    /// フェーズの状態遷移
    /// </summary>
    void ChangePhase(Phase _phase)
    {
        // Every phase receives every change and decides on its own whether to start or stop.
        if (gamePhase == null) return;
        for (int i = 0; i < gamePhase.Count; i++)
        {
            gamePhase[i].NotifyChangePhase(_phase);
        }
        Debug.Log("change phase:" + _phase);
    }
    /// <summary>
    /// フェーズ解釈
    /// </summary>
    void PhaseExecute()
    {
        if (gamePhase == null) return;
        for (int i = 0; i < gamePhase.Count; i++)
        {
            gamePhase[i].Execute();
        }
    }




    // 初期化完了
    public void OnActionInitialize()
    {
        ChangePhase(Phase.Game3_PreWait);
    }

    // 演武完了
    public void OnActionPrewaitEnd()
    {
        ChangePhase(Phase.Game3_Action);
    }

    // 戦い終了
    public void OnActionAction()
    {
        // A defeated boss records the clear time in hundredths; otherwise the fixed score 9999 is
        // recorded and the fail sequence plays.
        if (!IsWitchLive())
        {
            SingletonBehaviourBase<GameManager>.Instance.SetGame3Score((int)(clearTime * 100));
            ChangePhase(Phase.Game3_Finish);
        }// 撃沈
        else
        {
            SingletonBehaviourBase<GameManager>.Instance.SetGame3Score(9999);
            ChangePhase(Phase.Game3_Fail);
        }
    }

    // 負け演出完了
    public void OnActionFail()
    {
        SingletonBehaviourBase<GameManager>.Instance.SetClearFlag(false);
        SingletonBehaviourBase<ViewManager>.Instance.Goto("ResultView");
        // exitFlag makes the next Update go to ResultView through OnEventDebugExit.
        exitFlag = true;
    }

    public void OnActionFinish()
    {
        SingletonBehaviourBase<GameManager>.Instance.SetClearFlag(true);
        SingletonBehaviourBase<ViewManager>.Instance.Goto("ResultView");
        exitFlag = true;
    }

    // 終了要求
    public void OnActionExit()
    {
        // The Exit phase only raises the flag; Update performs the transition.
        exitFlag = true;
    }



}
