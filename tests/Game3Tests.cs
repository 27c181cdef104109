/*
 * Drives the tapping boss fight: after the game starts, taps at one screen point must fell the
 * witch within the time limit, and the clear time is saved and shown. Without taps the time runs
 * out and the round fails.
 */
using System.Linq;
using Xunit;

public class Game3Tests
{
    static Play Fight()
    {
        var play = new Play().ToHome().Do("click Game3Button\nwait 5");
        Assert.Contains("view InGame3View", play.Lines);
        Assert.Contains("play mr_bgm_07", play.Lines);
        Assert.Contains("play mr_se_common_04", play.Lines);
        return play;
    }

    static string Taps(int count)
    {
        // Each tap holds 0.1 s and then waits 0.4 s, so Taps(40) spends 20 s.
        return string.Concat(Enumerable.Repeat("touch 375 1000\nwait 0.1\nrelease\nwait 0.4\n", count));
    }

    [Fact]
    public void TappingFellsTheWitchAndTheClearTimeIsSaved()
    {
        // The 5 s wait lets the fight begin before the first touch, which must fire the shot
        // effect of the default character.
        var play = Fight().Do("wait 5\ntouch 375 1000\nwait 0.05");
        Assert.Contains("play mr_se_pole_06", play.Lines);
        Assert.Contains("Minion", play.Screen());
        Assert.Contains("Game3Shot_IROHA(Clone)", play.Screen());
        play.Do("release\nwait 0.4\n" + Taps(40) + "wait 7");
        Assert.Contains("play mr_se_pole_05", play.Lines);
        int score = GameManager.Instance.GetGame3Score();
        // The clear time lies between 500 and 1499; digit 1 shows score / 10 % 10, e.g. 1234 gives
        // 3.
        Assert.InRange(score, 500, 1499);
        Assert.Contains("DispTimeDigit1 sprite=UI_NumberFont2_" + score / 10 % 10, play.Screen());
        // Two unlock panels come one after another, each closed by its own click.
        Assert.Contains("UnlockChara_HOMURA", play.Screen());
        play.Do("click UnlockCloseButton");
        Assert.Contains("UnlockChara_KYOKO", play.Screen());
        play.Do("click UnlockCloseButton\nwait 3");
        Assert.Contains("view ResultView", play.Lines);
        Assert.Contains("ClearSecDigit1 sprite=UI_NumberFont2_" + score / 10 % 10, play.Screen());
        Assert.Equal(score, SaveData.Instance.HiScoreGame3);
        play.Do("click ReturnButton\nwait 0.5");
        Assert.Contains("BestScore3Digit1 sprite=UI_NumberFont_" + score / 10 % 10, play.Screen());
    }

    [Fact]
    public void NotTappingRunsOutOfTimeAndFails()
    {
        var play = Fight().Do("wait 56");
        Assert.Contains("TimeUpGame3", play.Screen());
        play.Do("wait 5");
        Assert.Contains("Failed sprite=UI_Failed", play.Screen());
        Assert.Contains("Spine anim=lose", play.Screen());
        play.Do("wait 6");
        Assert.Contains("view ResultView", play.Lines);
        Assert.Contains("FailedContainer sprite=UI_Failed", play.Screen());
        // A failed fight leaves the score at 9999.
        Assert.Equal(9999, GameManager.Instance.GetGame3Score());
    }
}
