using System.Linq;
using Xunit;

public class Game1Tests
{
    /// <summary>
    /// Each tap is a RunButton click followed by every seconds, so Taps(100, 0.1f) spans about 10
    /// s.
    /// </summary>
    static string Taps(int count, float every)
    {
        return string.Concat(Enumerable.Repeat("click RunButton\nwait " + every + "\n", count));
    }

    /// <summary>
    /// Enters game 1 and waits out the start sequence: three mr_se_common_03, then mr_se_common_04.
    /// </summary>
    static Play Race()
    {
        var play = new Play().ToHome().Do("click Game1Button\nwait 1");
        Assert.Contains("view InGame1View", play.Lines);
        Assert.Contains("play mr_bgm_05", play.Lines);
        play.Do("wait 4");
        Assert.Equal(3, play.Lines.Count(l => l == "play mr_se_common_03"));
        Assert.Contains("play mr_se_common_04", play.Lines);
        return play;
    }

    [Fact]
    public void FastRunnerReachesTheGoalUnlocksAndSavesTheBest()
    {
        // A tap every 0.1 s reaches the goal with a score of 600-899. The last digit shown is
        // score % 10, so 742 shows 2.
        var play = Race().Do(Taps(100, 0.1f) + "wait 8");
        int score = GameManager.Instance.GetGame1Score();
        Assert.InRange(score, 600, 899);
        Assert.Contains("play mr_jg_clear_01", play.Lines);
        Assert.Contains("DispTimeDigit0 sprite=UI_NumberFont2_" + score % 10, play.Screen());
        Assert.Contains("UnlockChara_SANA", play.Screen());
        // Unlocks come one at a time, SANA before SAYAKA.
        play.Do("click UnlockCloseButton");
        Assert.Contains("UnlockChara_SAYAKA", play.Screen());
        play.Do("click UnlockCloseButton\nwait 0.5");
        Assert.Contains("view ResultView", play.Lines);
        Assert.Contains("play mr_bgm_04", play.Lines);
        string screen = play.Screen();
        Assert.Contains("NewRecord sprite=UI_NewRecord", screen);
        Assert.Contains("ClearSecDigit2 sprite=UI_NumberFont2_" + score / 100 % 10, screen);
        Assert.Equal(score, SaveData.Instance.HiScoreGame1);

        play.Do("click ReturnButton\nwait 0.5");
        screen = play.Screen();
        // Home shows the best score with UI_NumberFont, while the result screen uses
        // UI_NumberFont2.
        Assert.Contains("BestScore1Digit2 sprite=UI_NumberFont_" + score / 100 % 10, screen);
        Assert.Contains("BestScoreNew1 sprite=UI_New", screen);
        Assert.Contains("SelectNew sprite=UI_New", screen);
    }

    [Fact]
    public void SlowerRunnerWinsWithAClearUnlockOnlyAndRetryRunsAgain()
    {
        // 70 taps every 0.2 s give 900-2000. Only SAYAKA unlocks, and Game1HighScore stays 0.
        var play = Race().Do(Taps(70, 0.2f) + "wait 8");
        Assert.InRange(GameManager.Instance.GetGame1Score(), 900, 2000);
        Assert.Contains("UnlockChara_SAYAKA", play.Screen());
        play.Do("click UnlockCloseButton\nwait 0.5");
        Assert.Equal(0, SaveData.Instance.EnableChara[(int)CharacterUnlockManager.UnlockType.Game1HighScore]);
        // Since(start) limits the checks to lines logged after the retry click.
        int start = play.Lines.Count;
        play.Do("click ResultRetryButton\nwait 5");
        Assert.Contains("view InGame1View", play.Since(start));
        Assert.Contains("play mr_se_common_04", play.Since(start));
    }

    [Fact]
    public void RunnerWhoStopsIsCaughtAndFails()
    {
        // With no taps the runner is caught. The score becomes 9999 and the saved best keeps its
        // initial value.
        var play = Race().Do("wait 10");
        Assert.Contains("play mr_jg_witch_02", play.Lines);
        Assert.Contains("Spine anim=lose", play.Screen());
        play.Do("wait 15");
        Assert.Contains("view ResultView", play.Lines);
        Assert.Contains("play mr_bgm_03", play.Lines);
        Assert.Contains("FailedContainer sprite=UI_Failed", play.Screen());
        Assert.Equal(9999, GameManager.Instance.GetGame1Score());
        Assert.Equal(SaveData.InitGame1HiScore, SaveData.Instance.HiScoreGame1);
    }

    [Fact]
    public void RunnerFallsWhenDroppingFromTopSpeed()
    {
        // 15 quick taps reach top speed. A 1 s pause makes the runner fall, and a tap after 1.6 s
        // starts run1 again.
        var play = Race().Do(Taps(15, 0.1f));
        Assert.Contains("Spine anim=run3", play.Screen());
        Assert.Contains("MaxSpeedFX sprite=FX_MaxSpeed", play.Screen());
        play.Do("wait 1");
        Assert.Contains("play mr_se_run_03", play.Lines);
        Assert.Contains("Spine anim=fall", play.Screen());
        Assert.Contains("ButtonOver", play.Screen());
        play.Do("wait 1.6" + "\n" + Taps(1, 0.1f));
        Assert.Contains("Spine anim=run1", play.Screen());
    }

    [Fact]
    public void MenuShowsInstructionsClosesGoesHomeAndRetries()
    {
        var play = Race().Do("click Game1MenuButton");
        string screen = play.Screen();
        Assert.Contains("MenuInstruction1", screen);
        Assert.Contains("MenuTitle1", screen);
        Assert.DoesNotContain("MenuInstruction2", screen);
        play.Do("click MenuCloseButton");
        // Removing "Game1MenuButton" first stops the button's own name from matching "Menu".
        Assert.DoesNotContain("Menu", play.Screen().Replace("Game1MenuButton", ""));

        int start = play.Lines.Count;
        play.Do("click Game1MenuButton\nclick MenuRetryButton\nwait 5");
        Assert.Contains("play mr_se_common_04", play.Since(start));
        Assert.DoesNotContain("MenuInstruction1", play.Screen());

        play.Do("click Game1MenuButton\nclick MenuHomeButton\nwait 0.5");
        Assert.Contains("view HomeView", play.Lines);
        // Leaving through the menu must restore timeScale to 1.
        Assert.Equal(1f, UnityEngine.Time.timeScale);
    }
}
