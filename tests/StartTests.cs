/*
 * Checks the start path from logo to title to home: the terms must be accepted with both toggles,
 * and this is remembered on later launches. Home shows best scores, the chosen character, links
 * and the mute state, which is saved and restored.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void LogoLeadsToTitleWhoseTermsMustBeAcceptedOnce()
    {
        var play = new Play().Do("wait 1");
        // During the first second only the logo view has been printed.
        Assert.Equal(new[] { "view LogoView" }, play.Lines);
        play.Do("wait 2");
        Assert.Contains("view TitleView", play.Lines);
        Assert.Contains("play mr_bgm_01", play.Lines);

        play.Do("click StartButton\nclick Tob1StartButton\nclick TobToggle\nclick Tob1StartButton");
        // The start button is refused with no toggle and with only the first toggle; both are
        // needed.
        Assert.Equal(2, play.Lines.FindAll(l => l == "refused click Tob1StartButton").Count);
        play.Do("click NotDataChangeToggle\nclick Tob1StartButton\nwait 0.5");
        Assert.Contains("view HomeView", play.Lines);
        Assert.True(SaveData.Instance.AlreadyReadTob);

        // A relaunch on the same data goes from title to home without the terms panel.
        int start = play.Launch().Lines.Count;
        play.Do("wait 3\nclick StartButton\nwait 0.5");
        Assert.Contains("view HomeView", play.Since(start));
    }

    [Fact]
    public void TermsDialogReturnsToThePanelAndThePanelCloses()
    {
        var play = new Play().Do("wait 3\nclick StartButton\nclick TobButton");
        Assert.Contains("TOBText", play.Screen());
        Assert.DoesNotContain("TobToggle", play.Screen());
        play.Do("click TOBCloseButton");
        Assert.DoesNotContain("TOBText", play.Screen());
        // Returning from the terms text brings back the panel with its toggle off.
        Assert.Contains("TobToggle off", play.Screen());
        play.Do("click Tob1CloseButton");
        Assert.DoesNotContain("Tob1", play.Screen());
        // Closing the panel without accepting leaves the terms unread.
        Assert.False(SaveData.Instance.AlreadyReadTob);
    }

    [Fact]
    public void HomeShowsBestScoresCharacterAndLinks()
    {
        var play = new Play().ToHome();
        Assert.Contains("play mr_bgm_02", play.Lines);
        string screen = play.Screen();
        // A fresh save shows the initial digit sprites for the best scores.
        Assert.Contains("BestScore1Digit0 sprite=UI_NumberFont_UB_0", screen);
        Assert.Contains("BestScore2Digit7 sprite=UI_NumberFont_UB_0", screen);
        Assert.Contains("HomeChara_IROHA", screen);
        Assert.DoesNotContain("HomeChara_YACHIYO", screen);
        Assert.Contains("MuteButton", screen);

        play.Do("click QAndAButton\nclick MainBanner\nclick TermsButton");
        Assert.Contains("open https://faq.example/?site_domain=default", play.Lines);
        Assert.Contains("open market://details?id=com.example.app", play.Lines);
        Assert.Contains("TOBText", play.Screen());
        play.Do("click TOBCloseButton");

        play.Do("click CharaButton\nwait 1");
        // The character click plays the win motion, which is back to standing 2.5 s later.
        Assert.Contains("Spine anim=win", play.Screen());
        play.Do("wait 2.5");
        Assert.Contains("Spine anim=stand", play.Screen());
    }

    [Fact]
    public void BestScoresOfEarlierGamesShowAsDigits()
    {
        var play = new Play().ToHome();
        // The records are saved and the game relaunched, so home reads them from the saved data.
        SaveData.Instance.IsNewRecordGame1(1234, CharaNo.SANA);
        SaveData.Instance.IsNewRecordGame2(200005678, CharaNo.IROHA);
        SaveData.Instance.ExecSaveData();
        play.Launch().Do("wait 3\nclick StartButton\nwait 0.5");
        string screen = play.Screen();
        Assert.Contains("BestScore1Digit0 sprite=UI_NumberFont_4", screen);
        Assert.Contains("BestScore1Digit3 sprite=UI_NumberFont_1", screen);
        Assert.Contains("BestScoreCharaImage1 sprite=UI_Best_SANA", screen);
        Assert.Contains("BestScore2Digit0 sprite=UI_NumberFont_11", screen);
        Assert.Contains("BestScore2Digit3 sprite=UI_NumberFont_8", screen);
        // No game 3 record was made, so no character image is shown for it.
        Assert.DoesNotContain("BestScoreChara3", screen);
    }

    [Fact]
    public void MuteIsSavedAndRestoredOnTheNextLaunch()
    {
        var play = new Play().ToHome();
        Assert.Contains("sound=Unmute", play.Screen());
        play.Do("click MuteButton");
        Assert.Contains("sound=Mute", play.Screen());
        play.Launch().Do("wait 1");
        // Already during the logo, one second into the new launch, the saved mute state is back.
        Assert.Contains("sound=Mute", play.Screen());
        play.Do("wait 2\nclick StartButton\nwait 0.5\nclick MuteButton");
        Assert.Contains("sound=Unmute", play.Screen());
    }
}
