/*
 * Holds the player's saved progress in one singleton: high scores for three mini-games, the
 * character used for each record, per-character unlock, dialog and new flags, play and
 * banner-click counters, and a few boolean flags. Awake fills every field through LoadSaveData.
 * Game code then reads and changes the public fields in memory, and nothing reaches PlayerPrefs
 * until ExecSaveData writes every field back. The IsNewRecordGame methods change a record only in
 * memory, so a save call must follow for it to persist. LoadSaveData and ExecSaveData must use
 * identical key strings, or saved values will not load back.
 */
using UnityEngine;

public class SaveData : SingletonBehaviourBase<SaveData>
{
    //  Define--------------------------------------------------------------------
    public const int InitGame1HiScore = 5999;
    /// <summary>
    /// Games 1 and 3 start from 5999 because a lower score beats the record there, while game 2
    /// starts from 0 because a higher score wins; the IsNewRecordGame methods apply these rules.
    /// </summary>
    public const int InitGame2HiScore = 0;
    public const int InitGame3HiScore = 5999;

    //  Value---------------------------------------------------------------------
    public int HiScoreGame1;            //  ゲーム１のハイスコア
    public int HiScoreGame2;            //  ゲーム２のハイスコア
    public int HiScoreGame3;            //  ゲーム３のハイスコア
    public int HiScoreChara1;           //  ゲーム１のハイスコア時の選択キャラ
    public int HiScoreChara2;           //  ゲーム２のハイスコア時の選択キャラ
    public int HiScoreChara3;           //  ゲーム３のハイスコア時の選択キャラ
    /// <summary>
    /// Set to 1 by the matching IsNewRecordGame method when a record is broken; in this class only
    /// LoadSaveData sets it back to 0, through its default or a reset.
    /// </summary>
    public int HiScoreNew1;             //  ゲーム１の最新のハイスコア
    public int HiScoreNew2;             //  ゲーム２の最新のハイスコア
    public int HiScoreNew3;             //  ゲーム３の最新のハイスコア
    public bool IsSoundMute;            //  サウンドミュートのON/OFF
    /// <summary>
    /// Each per-character array has one slot per CharaNo value below MAX and is stored as separate
    /// int keys, one per index; the code here treats 0 as off and any other value as on.
    /// </summary>
    public int[] EnableChara = new int[ (int)CharaNo.MAX ]; //  各キャラの解放状態
    public int[] UnlockDialogAlreadyDisplay = new int[ (int)CharaNo.MAX ];  //  各キャラの解放ダイアログ表示状態
    public int SelectCharacterIndex;    //  最後に選択していたキャラクター
    public int[] IsNewChara = new int[ (int)CharaNo.MAX ];  //  各キャラの新規解放状態
    public bool AlreadyReadTob;
    public int Game1PlayCount;          //  ゲーム1のプレイ回数
    public int Game2PlayCount;          //  ゲーム2のプレイ回数
    public int Game3PlayCount;          //  ゲーム3のプレイ回数
    public int MainBannerClickCount;    //  メインバナークリック回数
    public int SpecialBannerClickCount; //  特設バナークリック回数
    public bool AlreadyReadTwitterCheck;    //  ツイッター確認ダイアログ確認済みフラグ

    //  MonoBehaviour Functions---------------------------------------------------
    protected override void Awake()
    {
        // Loading happens in Awake so the fields hold saved values before any Start method in the
        // scene runs.
        base.Awake();

        //  セーブされているセーブデータを読み込む
        LoadSaveData();
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }
    
    //  Functions-----------------------------------------------------------------
    //  セーブデータ読み込み
    public void LoadSaveData( bool isReset = false )
    {
        //  各キャラの解放状態
        //  1行目は、とりあえず1人目だけの解放状態にしておこう
        for( int i = 0; i < EnableChara.Length; i++ )
        {
            // Every field is first set to its default and then overwritten only if a saved key
            // exists and isReset is false, so a missing key and a reset both leave the default.
            // Here character 0 defaults to unlocked and all others to locked.
            EnableChara[ i ] = ( i == 0 ) ? 1 : 0;
            // Keys are the prefix plus the index, e.g. index 2 gives EnableChara2; ExecSaveData
            // builds the same names, so changing a prefix in only one place loses the stored
            // values.
            string key = "EnableChara" + i;
            if( PlayerPrefs.HasKey( key ) && !isReset )
            {
                EnableChara[i] = PlayerPrefs.GetInt( key );
            }
        }
        //  2行目は、とりあえず1人目だけの解放ダイアログは表示済みにしておこう
        for( int i = 0; i < UnlockDialogAlreadyDisplay.Length; i++ )
        {
            // Character 0's unlock dialog defaults to already shown, matching it being unlocked
            // from the start.
            UnlockDialogAlreadyDisplay[ i ] = ( i == 0 ) ? 1 : 0;
            string key = "UnlockDialogAlreadyDisplay" + i;
            if( PlayerPrefs.HasKey( key ) && !isReset )
            {
                UnlockDialogAlreadyDisplay[ i ] = PlayerPrefs.GetInt( key );
            }
        }
        // No character starts marked as newly unlocked, including character 0.
        for( int i = 0; i < IsNewChara.Length; i++ )
        {
            IsNewChara[ i ] = 0;
            string key = "IsNewChara" + i;
            if( PlayerPrefs.HasKey( key ) && !isReset )
            {
                IsNewChara[ i ] = PlayerPrefs.GetInt( key );
            }
        }

        // A reset deletes no PlayerPrefs keys; it only restores defaults in memory, and the stored
        // values stay until ExecSaveData overwrites them.
        HiScoreGame1 = InitGame1HiScore;         //  ゲーム１のハイスコア
        if( PlayerPrefs.HasKey( "HiScoreGame1" ) && !isReset )
        {
            HiScoreGame1 = PlayerPrefs.GetInt( "HiScoreGame1" );
        }

        HiScoreGame2 = InitGame2HiScore;         //  ゲーム２のハイスコア
        if( PlayerPrefs.HasKey( "HiScoreGame2" ) && !isReset )
        {
            HiScoreGame2 = PlayerPrefs.GetInt( "HiScoreGame2" );
        }

        HiScoreGame3 = InitGame3HiScore;         //  ゲーム３のハイスコア
        if( PlayerPrefs.HasKey( "HiScoreGame3" ) && !isReset )
        {
            HiScoreGame3 = PlayerPrefs.GetInt( "HiScoreGame3" );
        }

        // With no saved record the character is CharaNo.NONE, paired with the initial high score.
        HiScoreChara1 = (int)CharaNo.NONE;         //  ゲーム１のハイスコア時の選択キャラ
        if( PlayerPrefs.HasKey( "HiScoreChara1" ) && !isReset )
        {
            HiScoreChara1 = PlayerPrefs.GetInt( "HiScoreChara1" );
        }

        HiScoreChara2 = (int)CharaNo.NONE;         //  ゲーム２のハイスコア時の選択キャラ
        if( PlayerPrefs.HasKey( "HiScoreChara2" ) && !isReset )
        {
            HiScoreChara2 = PlayerPrefs.GetInt( "HiScoreChara2" );
        }

        HiScoreChara3 = (int)CharaNo.NONE;         //  ゲーム３のハイスコア時の選択キャラ
        if( PlayerPrefs.HasKey( "HiScoreChara3" ) && !isReset )
        {
            HiScoreChara3 = PlayerPrefs.GetInt( "HiScoreChara3" );
        }

        // The new-record flags start at 0, meaning no fresh record is pending.
        HiScoreNew1 = 0;         //  ゲーム１の最新のハイスコア
        if( PlayerPrefs.HasKey( "HiScoreNew1" ) && !isReset )
        {
            HiScoreNew1 = PlayerPrefs.GetInt( "HiScoreNew1" );
        }

        HiScoreNew2 = 0;         //  ゲーム２の最新のハイスコア
        if( PlayerPrefs.HasKey( "HiScoreNew2" ) && !isReset )
        {
            HiScoreNew2 = PlayerPrefs.GetInt( "HiScoreNew2" );
        }

        HiScoreNew3 = 0;         //  ゲーム３の最新のハイスコア
        if( PlayerPrefs.HasKey( "HiScoreNew3" ) && !isReset )
        {
            HiScoreNew3 = PlayerPrefs.GetInt( "HiScoreNew3" );
        }

        IsSoundMute = false;        //  サウンドミュートのON/OFF
        if( PlayerPrefs.HasKey( "IsSoundMute" ) && !isReset )
        {
            // Booleans are stored as ints; any nonzero value loads as true.
            IsSoundMute = ( PlayerPrefs.GetInt( "IsSoundMute" ) != 0 ) ? true : false;
        }

        // With no saved selection, the first character, index 0, is selected.
        SelectCharacterIndex = 0;
        if( PlayerPrefs.HasKey( "SelectCharacterIndex" ) && !isReset )
        {
            SelectCharacterIndex = PlayerPrefs.GetInt( "SelectCharacterIndex" );
        }

        AlreadyReadTob = false;
        if( PlayerPrefs.HasKey( "AlreadyReadTob" ) && !isReset )
        {
            AlreadyReadTob = ( PlayerPrefs.GetInt( "AlreadyReadTob" ) != 0 ) ? true : false;
        }

        // Play counts and banner click counts start from 0 when no key is saved.
        Game1PlayCount = 0;
        if( PlayerPrefs.HasKey( "Game1PlayCount" ) && !isReset )
        {
            Game1PlayCount = PlayerPrefs.GetInt( "Game1PlayCount" );
        }

        Game2PlayCount = 0;
        if( PlayerPrefs.HasKey( "Game2PlayCount" ) && !isReset )
        {
            Game2PlayCount = PlayerPrefs.GetInt( "Game2PlayCount" );
        }

        Game3PlayCount = 0;
        if( PlayerPrefs.HasKey( "Game3PlayCount" ) && !isReset )
        {
            Game3PlayCount = PlayerPrefs.GetInt( "Game3PlayCount" );
        }

        MainBannerClickCount = 0;
        if( PlayerPrefs.HasKey( "MainBannerClickCount" ) && !isReset )
        {
            MainBannerClickCount = PlayerPrefs.GetInt( "MainBannerClickCount" );
        }

        SpecialBannerClickCount = 0;
        if( PlayerPrefs.HasKey( "SpecialBannerClickCount" ) && !isReset )
        {
            SpecialBannerClickCount = PlayerPrefs.GetInt( "SpecialBannerClickCount" );
        }

        AlreadyReadTwitterCheck = false;
        if( PlayerPrefs.HasKey( "AlreadyReadTwitterCheck" ) && !isReset )
        {
            AlreadyReadTwitterCheck = ( PlayerPrefs.GetInt( "AlreadyReadTwitterCheck" ) != 0 ) ? true : false;
        }        
    }

    //  セーブデータを出力する
    public void ExecSaveData()
    {
        //  各キャラの解放状態
        for( int i = 0; i < EnableChara.Length; i++ )
        {
            // Writes the arrays under the same prefix-plus-index keys LoadSaveData reads; a change
            // to CharaNo.MAX changes how many keys are written and read, and new indices load
            // their defaults.
            string key = "EnableChara" + i;
            PlayerPrefs.SetInt( key, EnableChara[i] );
        }

        //  各キャラの解放ダイアログ表示状態
        for( int i = 0; i < UnlockDialogAlreadyDisplay.Length; i++ )
        {
            string key = "UnlockDialogAlreadyDisplay" + i;
            PlayerPrefs.SetInt( key, UnlockDialogAlreadyDisplay[i] );
        }

        //  各キャラの新規解放状態
        for( int i = 0; i < IsNewChara.Length; i++ )
        {
            string key = "IsNewChara" + i;
            PlayerPrefs.SetInt( key, IsNewChara[i] );
        }


        // Every call writes all fields, not only the ones a caller changed, so any other pending
        // in-memory changes are stored at the same time.
        PlayerPrefs.SetInt( "HiScoreGame1", HiScoreGame1 );
        PlayerPrefs.SetInt( "HiScoreGame2", HiScoreGame2 );
        PlayerPrefs.SetInt( "HiScoreGame3", HiScoreGame3 );
        PlayerPrefs.SetInt( "HiScoreChara1", HiScoreChara1 );
        PlayerPrefs.SetInt( "HiScoreChara2", HiScoreChara2 );
        PlayerPrefs.SetInt( "HiScoreChara3", HiScoreChara3 );
        PlayerPrefs.SetInt( "HiScoreNew1", HiScoreNew1 );
        PlayerPrefs.SetInt( "HiScoreNew2", HiScoreNew2 );
        PlayerPrefs.SetInt( "HiScoreNew3", HiScoreNew3 );
        // true is written as 1 and false as 0, matching the nonzero test in LoadSaveData.
        PlayerPrefs.SetInt( "IsSoundMute", ( IsSoundMute ) ? 1 : 0 );
        PlayerPrefs.SetInt( "SelectCharacterIndex", SelectCharacterIndex );
        PlayerPrefs.SetInt( "AlreadyReadTob", ( AlreadyReadTob ) ? 1 : 0 );
        PlayerPrefs.SetInt( "Game1PlayCount", Game1PlayCount );
        PlayerPrefs.SetInt( "Game2PlayCount", Game2PlayCount );
        PlayerPrefs.SetInt( "Game3PlayCount", Game3PlayCount );
        PlayerPrefs.SetInt( "MainBannerClickCount", MainBannerClickCount );
        PlayerPrefs.SetInt( "SpecialBannerClickCount", SpecialBannerClickCount );
        // Only SetInt is called here and PlayerPrefs.Save is not, so the moment the values reach
        // disk is left to Unity's own PlayerPrefs handling.
        PlayerPrefs.SetInt( "AlreadyReadTwitterCheck", ( AlreadyReadTwitterCheck ) ? 1 : 0 );
    }

    /// <summary>
    /// 最新スコアをハイスコア更新確認
    /// </summary>
    /// <returns> true:ハイスコア更新  </returns>
    public bool IsNewRecordGame1( int score, CharaNo no )
    {
        // Game 1 treats a lower score as better: with the initial 5999, a score of 4200 becomes
        // the record, while a score equal to the record does not. The change stays in memory until
        // ExecSaveData runs.
        if( score < HiScoreGame1 )
        {
            HiScoreGame1 = score;
            HiScoreChara1 = (int)no;
            // Flags the record as new; these methods never clear the flag.
            HiScoreNew1 = 1;
            return true;
        }
        return false;
    }

    /// <summary>
    /// 最新スコアをハイスコア更新確認
    /// </summary>
    /// <returns> true:ハイスコア更新  </returns>
    public bool IsNewRecordGame2( int score, CharaNo no )
    {
        // Game 2 is the reverse: a strictly higher score wins, so from the initial 0 a score of 37
        // sets a record and a second 37 does not.
        if( score > HiScoreGame2 )
        {
            HiScoreGame2 = score;
            HiScoreChara2 = (int)no;
            HiScoreNew2 = 1;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Game 3 uses the same rule as game 1: a strictly lower score replaces the record and stores
    /// the character and the new flag, without saving.
    /// </summary>
    public bool IsNewRecordGame3( int score, CharaNo no )
    {
        if( score < HiScoreGame3 )
        {
            HiScoreGame3 = score;
            HiScoreChara3 = (int)no;
            HiScoreNew3 = 1;
            return true;
        }
        return false;
    }

    //  ダイアログを表示しているか確認する
    public bool IsCharacterAlreadyDisplay( int charaNo )
    {
        //  まだ解放されていなければ、ダイアログは表示されない
        if( EnableChara[ charaNo ] == 0 )
        {
            // A locked character reports true, the same as one whose dialog was already shown, so
            // false comes back only for an unlocked character whose dialog flag is still 0.
            // charaNo must be within the array bounds or the indexing throws.
            return true;
        }
        //  解放されていても、ダイアログの表示は済んでいなければ表示されない
        if( UnlockDialogAlreadyDisplay[ charaNo ] == 0 )
        {
            return false;
        }
        //  ここにきた時点で、ダイアログは表示済み
        return true;
    }
}
