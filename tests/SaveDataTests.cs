/*
 * Checks that each best score is replaced only by a better result, with the character that made
 * it, and that saved values come back on load.
 */
using Xunit;

public class SaveDataTests
{
    [Fact]
    public void BestScoresKeepTheBetterResultWithItsCharacter()
    {
        new Play();
        SaveData save = SaveData.Instance;
        Assert.True(save.IsNewRecordGame1(850, CharaNo.MAMI));
        // For game 1, 900 does not beat 850, so a lower value is the better one here.
        Assert.False(save.IsNewRecordGame1(900, CharaNo.IROHA));
        Assert.Equal(850, save.HiScoreGame1);
        Assert.Equal((int)CharaNo.MAMI, save.HiScoreChara1);

        Assert.True(save.IsNewRecordGame2(100000300, CharaNo.SANA));
        // For game 2 the higher value wins, so 100000200 loses to 100000300.
        Assert.False(save.IsNewRecordGame2(100000200, CharaNo.IROHA));
        Assert.Equal((int)CharaNo.SANA, save.HiScoreChara2);

        Assert.True(save.IsNewRecordGame3(1234, CharaNo.KYOKO));
        // An equal game 3 result is not a new record, and the first character stays.
        Assert.False(save.IsNewRecordGame3(1234, CharaNo.IROHA));
        Assert.Equal(1234, save.HiScoreGame3);
    }

    [Fact]
    public void SavedValuesComeBackOnLoad()
    {
        new Play();
        SaveData save = SaveData.Instance;
        save.IsNewRecordGame2(300001234, CharaNo.HOMURA);
        save.EnableChara[4] = 1;
        save.IsSoundMute = true;
        save.SelectCharacterIndex = 4;
        save.ExecSaveData();

        // Passing true gives the initial values instead of the saved ones; the plain load then
        // restores the saved data.
        save.LoadSaveData(true);
        Assert.Equal(SaveData.InitGame2HiScore, save.HiScoreGame2);
        save.LoadSaveData();
        Assert.Equal(300001234, save.HiScoreGame2);
        Assert.Equal((int)CharaNo.HOMURA, save.HiScoreChara2);
        Assert.Equal(1, save.EnableChara[4]);
        Assert.True(save.IsSoundMute);
        Assert.Equal(4, save.SelectCharacterIndex);
    }
}
