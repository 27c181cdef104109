/// <summary>
/// Shared enumerations for characters, sound effects, music, jingles, effects, popup windows and
/// game-2 background patterns; all but GAME2BG reserve -1 for NONE and start real members at 0, so
/// each trailing MAX equals the number of members before it, excluding NONE.
/// </summary>
public enum CharaNo
{
    NONE          = -1,

    IROHA         = 0,
    YACHIYO,
    TSURUNO,

    FELICIA,
    SANA,

    MADOKA,
    HOMURA,
    SAYAKA,
    MAMI,
    KYOKO,
    SENPAI,

    /// <summary>
    /// Here MAX is 11, IROHA through SENPAI.
    /// </summary>
    MAX,
}

public enum SE
{
    NONE = -1,

    OK,
    CANCEL,
    COUNT_DOWN,
    START,
    ALERT,
    NEW_RECORD,

    RUN_DASH1,
    RUN_DASH2,
    RUN_TUMBLE,
    RUN_SKILL,
    RUN_WITCH,

    SPIN1,
    SPIN2,
    SPIN3,
    SPIN4,

    HAM_THROW,
    HAM_ACC,
    HAM_DEC,
    HAM_LAND1,
    HAM_LAND2,
    HAM_LAND3,
    HAM_LAND4,
    SCREEN,
    HAM_FLY,
    HAM_MOUNT1,
    HAM_MOUNT2,
    HAM_SEA1,
    HAM_SEA2,
    HAM_SEA3,
    HAM_SPACE1,
    HAM_SPACE2,
    HAM_SPACE3,
    HAM_SPACE4,
    HAM_SPACE5,

    POLE_GUARD,
    POLE_DEAD,
    POLE_TILT,
    POLE_RETURN,
    POLE_FALL,
    POLE_BOW,
    POLE_GUN1,
    POLE_GUN2,
    POLE_SPEAR,
    POLE_BLOW1,
    POLE_BLOW2,
    POLE_FAN,
    POLE_CUT,
    POLE_CANCER,
    /// <summary>
    /// There are 48 sound effects before this.
    /// </summary>
    MAX
}

public enum BGM
{
    NONE = -1,

    TITLE,
    HOME,
    RESULT_FAIL,
    RESULT_GOOD,
    GAME1,
    GAME2,
    GAME3,
    GAME1_OVER,
    GAME2_OUT,
    MAX,
}

public enum JINGLE
{
    NONE = -1,

    WITCH1,
    WITCH2,
    CLEAR,
    FAIL,

    MAX
}

public enum EffectNo
{
    NONE = -1,

    /// <summary>
    /// No effects are listed, so MAX is 0 and the usable range is empty.
    /// </summary>
    MAX,
}



// --------------------------------
//	ポップアップウィンドウ
// --------------------------------
public enum PopWindow
{
    NONE = -1,

    LifePlus = 0,
    ResultClear,
    ResultFailed,
    ResultScoreAttack,
    Resultx2,
    HowTo,
    Info,
    Home,

    MAX
}


// ゲーム2背景パターン
public enum GAME2BG
{
    // BG付
    BG_NORMAL = 0,
    BG_WAL,

    // BG無
    BG_SET_NORMAL,
    /// <summary>
    /// Values run 0 to 3, and the two patterns without a BG are 2 and 3.
    /// </summary>
    BG_SET_WAL,
}
