/*
 * Drives the hammer-throw game through the host: each test reaches home, starts the game with a
 * chosen character, feeds swipe commands and reads the printed lines and screen. The tests check
 * the throw sounds, the event scenes and the final score. They also check how the score shows on
 * the in-game display, the result view and the home best score. Score checks split the value into
 * a leading part (score / 100000000) and single digits.
 */
using System;
using System.Linq;
using Xunit;

public class Game2Tests
{
    // swiping circles of 250 px around the input area's middle, a point each frame
    static string Circles(int count, bool release = true)
    {
        // k counts 45° steps, so each circle is eight touches on a 250 px radius around (375,
        // 500), each followed by a 0.017 s wait; Circles(7) is 56 touches, about 0.95 s. With
        // release false the finger stays down, letting the caller inspect the screen mid-swipe.
        return string.Concat(Enumerable.Range(0, count * 8).Select(k => string.Format("touch {0} {1}\nwait 0.017\n",
            (int)(375 + 250 * Math.Cos(k * Math.PI / 4)), (int)(500 + 250 * Math.Sin(k * Math.PI / 4))))) + (release ? "release\n" : "");
    }

    /// <summary>
    /// Every call builds a new Play, which gets its own save folder, so scores and unlocks from an
    /// earlier call in the same test do not carry over.
    /// </summary>
    static Play Throw(string swipes, int chara = 0)
    {
        var play = new Play().ToHome();
        // Set after reaching home but before the game button, so the game starts with this
        // character.
        SaveData.Instance.SelectCharacterIndex = chara;
        play.Do("click Game2Button\nwait 5");
        Assert.Contains("view InGame2View", play.Lines);
        Assert.Contains("play mr_bgm_06", play.Lines);
        Assert.Contains("play mr_se_common_04", play.Lines);
        return play.Do(swipes);
    }

    [Fact]
    public void NoSwipeFailsWithTheLoseMotion()
    {
        // No touch at all for 7 s must still end the round, with the failure sound and the lose
        // motion.
        var play = Throw("wait 7");
        Assert.Contains("play mr_se_common_05", play.Lines);
        Assert.Contains("Spine anim=lose", play.Screen());
        play.Do("wait 5");
        Assert.Contains("view ResultView", play.Lines);
        Assert.Contains("FailedContainer sprite=UI_Failed", play.Screen());
        // A failed round leaves the best score at its initial value.
        Assert.Equal(SaveData.InitGame2HiScore, SaveData.Instance.HiScoreGame2);
    }

    [Fact]
    public void WeakThrowBouncesOnTheGroundToADistanceInMetres()
    {
        // The swipe is held, not released, so the hammer_02 sound and the spin effect are checked
        // while the hammer is still spinning.
        var play = Throw(Circles(2, false));
        Assert.Contains("play mr_se_hammer_02", play.Lines);
        Assert.DoesNotContain("play mr_se_hammer_04", play.Lines);
        Assert.Contains("SpinEffect1_IROHA(Clone)", play.Screen());
        play.Do("release\nwait 4");
        // At least two hammer_08 plays show the hammer touched the ground more than once.
        Assert.True(play.Lines.Count(l => l == "play mr_se_hammer_08") >= 2);
        int score = GameManager.Instance.GetGame2Score();
        Assert.InRange(score, 1, 9999);
        string screen = play.Screen();
        // Only the last digit is checked, e.g. a score of 437 must show sprite 7 in digit 0.
        Assert.Contains("DispDistanceDigit0 sprite=UI_NumberFont2_" + score % 10, screen);
        Assert.Contains("DispDistanceUnit0 sprite=UI_NumberFont2_12", screen);

        // The close click is needed because an unlock panel is expected before the result view.
        play.Do("wait 8\nclick UnlockCloseButton\nwait 4");
        Assert.Contains("view ResultView", play.Lines);
        screen = play.Screen();
        Assert.Contains("ClearDistanceDigit0 sprite=UI_NumberFont2_" + score % 10, screen);
        Assert.Contains("ClearDistanceDigit4 sprite=UI_NumberFont2_12", screen);
        Assert.Equal(score, SaveData.Instance.HiScoreGame2);
        play.Do("click ReturnButton\nwait 0.5");
        Assert.Contains("BestScore2Digit3 sprite=UI_NumberFont_" + score % 10, play.Screen());
    }

    [Fact]
    public void StrongThrowReachesSpaceAndPlaysItsEvent()
    {
        var play = Throw(Circles(7) + "wait 1");
        Assert.Contains("play mr_se_hammer_04", play.Lines);
        Assert.Contains("EventSpace", play.Screen());
        play.Do("wait 6");
        var game = (Game2)GameManager.Instance.Game;
        int score = GameManager.Instance.GetGame2Score();
        // For the top score 400039999, 400039999 / 100000000 is 4, so this leading part identifies
        // the distance band.
        Assert.Equal(4, score / 100000000);
        Assert.Contains("DispDistanceUnit2 sprite=UI_NumberFont2_13", play.Screen());
        play.Do("wait 8");
        Assert.Contains("UnlockChara_MADOKA", play.Screen());
        play.Do("click UnlockCloseButton\nclick UnlockCloseButton\nwait 4");
        Assert.Contains("view ResultView", play.Lines);
        // Here digit 4 holds score / 10000 % 10; for 400039999 that is 3.
        Assert.Contains("ClearDistance2Digit4 sprite=UI_NumberFont2_" + score / 10000 % 10, play.Screen());
        Assert.Equal(1, SaveData.Instance.EnableChara[(int)CharacterUnlockManager.UnlockType.Game2HighScore]);

        // in the last angle band (60-90 degrees) the 5% cut shrinks from its lower bound up to none at 90
        game.SetThrowAngle(1f);
        float full = game.GetThrowPower();
        // At angle 0.75 the factor is 1 - 0.05 × 0.75 = 0.9625 of the full power, compared to four
        // decimal places.
        game.SetThrowAngle(0.75f);
        Assert.Equal(full * (1f - 0.05f * 0.75f), game.GetThrowPower(), 4);
    }

    [Fact]
    public void MountainThrowFliesThenPlaysTheMountainEvent()
    {
        // Four circles and a release; 0.1 s later the hammer is flying, and 1.5 s after that the
        // mountain event is shown.
        var play = Throw(Circles(4) + "wait 0.1");
        Assert.Contains("Hammer(Clone)", play.Screen());
        play.Do("wait 1.5");
        Assert.Contains("EventMountain", play.Screen());
        play.Do("wait 6");
        Assert.Equal(2, GameManager.Instance.GetGame2Score() / 100000000);
        Assert.Contains("DispDistanceUnit0 sprite=UI_NumberFont2_11", play.Screen());
    }

    [Fact]
    public void TimeLimitWarnsThenThrows()
    {
        // Three circles held without release, then 1 s more, reach the time limit. The following 5
        // s must repeat the countdown sound at least seven times and throw on its own.
        var play = Throw(Circles(3, false) + "wait 1");
        Assert.Contains("TimeUpGame2", play.Screen());
        play.Do("wait 5");
        Assert.True(play.Lines.Count(l => l == "play mr_se_common_03") >= 7);
        Assert.Contains("play mr_se_hammer_05", play.Lines);
    }

    [Fact]
    public void MadokaFiresHerCannonAndWaitingBeforeTheSwipeGivesTheTopScore()
    {
        var play = Throw(Circles(4) + "wait 0.5", (int)CharaNo.SENPAI);
        Assert.Contains("MadokaCanon(Clone)", play.Screen());

        // A second, separate run that waits 2.1 s before swiping seven circles must reach exactly
        // 400039999.
        play = Throw("wait 2.1\n" + Circles(7) + "wait 8", (int)CharaNo.SENPAI);
        Assert.Equal(400039999, GameManager.Instance.GetGame2Score());
    }
}

/// <summary>
/// Releases on a chosen frame instead of after a fixed swipe, so the angle can be caught at its
/// centre.
/// </summary>
public class Game2SpecialTests
{
    [Fact]
    public void YachiyoReleasingAtFullPowerAndTheCentreAngleThrowsToTheTopScore()
    {
        var play = new Play().ToHome();
        SaveData.Instance.SelectCharacterIndex = (int)CharaNo.YACHIYO;
        play.Do("click Game2Button\nwait 5");
        var game = (Game2)GameManager.Instance.Game;
        for (int k = 0; k < 600; k++)
        {
            // Release is chosen when the angle one frame ahead (current plus 1/60) lies within
            // 0.008 of 0.5. k > 80 makes sure at least 81 frames of swiping came first.
            bool centreNext = k > 80 && System.Math.Abs(game.GetThrowAngle() + 1f / 60f - 0.5f) < 0.008f;
            play.Do(centreNext ? "release" : string.Format("touch {0} {1}", (int)(375 + 250 * System.Math.Cos(k * System.Math.PI / 4)),
                (int)(500 + 250 * System.Math.Sin(k * System.Math.PI / 4))));
            // Advances exactly one 60 fps frame after each command, so the prediction above
            // matches the next frame.
            play.Host.Wait(1f / 60f);
            if (centreNext) break;
        }
        Assert.True(game.OkYachiyo);
        play.Do("wait 8");
        // Releasing at that centre angle must give the same top score as the best timed swipe.
        Assert.Equal(400039999, GameManager.Instance.GetGame2Score());
    }
}
