/*
 * Runs the title's server check against a local phase server or an unreachable port. The tests
 * check the retry and update dialogs, the campaign screens for phases 0 and 1, and the share
 * links. They also check that share unlocks happen only once.
 */
using System.Linq;
using Xunit;

public class ServerTests
{
    [Fact]
    public void NetworkErrorOpensTheRetryDialogWhoseRetryChecksAgain()
    {
        var play = new Play().Do("wait 3");
        // The server name now points at a port with no listener, so the check ends in a network
        // error.
        PhaseServer.Unreachable();
        play.CheckServer();
        Assert.Contains("NetworkRetryButton", play.Screen());
        // After retry, the dialog is gone and the title's start button is shown again.
        play.Do("click NetworkRetryButton\nwait 0.1");
        Assert.DoesNotContain("NetworkRetryButton", play.Screen());
        Assert.Contains("StartButton", play.Screen());
    }

    [Fact]
    public void PhaseFourOpensTheUpdateDialogAndOtherPhasesAreTaken()
    {
        using (var server = new PhaseServer { Answer = "{\"phase\":4}" })
        {
            var play = new Play().Do("wait 3");
            // Phase 3 is stored first, so it can be shown that answer 4 does not overwrite it.
            GameManager.Instance.SetGamePhase(3);
            play.CheckServer();
            Assert.Equal(1, server.Requests);
            Assert.Contains("ApplicationUpdateText", play.Screen());
            Assert.Equal(3, GameManager.Instance.GetGamePhase());

            server.Answer = "{\"phase\":0}";
            // Each new Play has its own save folder, but the same server keeps answering, now with
            // phase 0.
            play = new Play().Do("wait 3").CheckServer();
            Assert.Equal(0, GameManager.Instance.GetGamePhase());
            string screen = play.Screen();
            Assert.Contains("CampaignBeforeImage", screen);
            Assert.Contains("BeforeLabel", screen);
            // Before the campaign the start button is hidden.
            Assert.DoesNotContain("StartButton", screen);

            server.Answer = "{\"phase\":1}";
            play = new Play().Do("wait 3").CheckServer();
            Assert.Contains("CampaignImage", play.Screen());
            play.Do("click CampaignImage");
            Assert.Contains("open http://www.campaign-site.example/", play.Lines);
            play.ToHome();
            Assert.Contains("CampaignButton", play.Screen());
            play.Do("click CampaignButton");
            Assert.Contains("open http://www.campaign.example/", play.Lines);
        }
    }

    [Fact]
    public void ResultTweetAsksOnceThenSharesAndUnlocksOnce()
    {
        using (new PhaseServer { Answer = "{\"phase\":1}" })
        {
            // Thirty seconds with no input make game 1 fail, giving the failed share link below.
            var play = new Play().Do("wait 3").CheckServer().ToHome().Do("click Game1Button\nwait 30");
            Assert.Contains("view ResultView", play.Lines);
            Assert.Contains("ResultCampaignImage", play.Screen());
            // Clearing the flag makes the first tweet show the confirmation dialog instead of
            // opening the link.
            SaveData.Instance.AlreadyReadTwitterCheck = false;
            play.Do("click TweetButton");
            Assert.DoesNotContain(play.Lines, l => l.StartsWith("open "));
            play.Do("click TwitterCheckOkButton");
            string url = play.Lines.Last(l => l.StartsWith("open "));
            Assert.StartsWith("open https://twitter.com/intent/tweet?url=https%3A%2F%2Fshare.example%2Fshare%2Frace-failed%2F&text=", url);
            Assert.Contains(UnityEngine.WWW.EscapeURL(StringManager.TweetStringGame1Failed), url);
            Assert.True(SaveData.Instance.AlreadyReadTwitterCheck);
            Assert.Contains("UnlockChara_YACHIYO", play.Screen());
            play.Do("click UnlockCloseButton\nclick TweetButton");
            // The second tweet opens its link straight away and unlocks nothing more, so there are
            // two opens in all.
            Assert.Equal(2, play.Lines.Count(l => l.StartsWith("open ")));
            Assert.DoesNotContain("UnlockChara", play.Screen());
            Assert.Equal(1, SaveData.Instance.EnableChara[(int)CharaNo.YACHIYO]);
        }
    }

    [Fact]
    public void DistanceTweetNamesItsUnit()
    {
        using (new PhaseServer())
        {
            var play = new Play().Do("wait 3").CheckServer();
            // The result view is reached directly with a set score, without playing.
            GameManager.Instance.StartGame(GameManager.GameViewName2);
            GameManager.Instance.SetGame2Score(400012345);
            GameManager.Instance.SetClearFlag(true);
            ViewManager.Instance.Goto("ResultView");
            play.Do("wait 0.1\nclick TweetButton");
            Assert.DoesNotContain("TwitterCheckOkButton", play.Screen());
            Assert.Contains(play.Lines, l => l.StartsWith("open ") && l.Contains("hammer-success")
                && l.Contains(UnityEngine.WWW.EscapeURL("「1億2345万km」")));
            // Digit 4 here is 400012345 / 10000 % 10, which is 1.
            Assert.Contains("ClearDistance2Digit4 sprite=UI_NumberFont2_1", play.Screen());
        }
    }

    [Fact]
    public void GoldenShareUnlocksTheGoldenCharacterOnce()
    {
        using (new PhaseServer())
        {
            var play = new Play().Do("wait 3").CheckServer().ToHome().Do("click SelectButton\nclick GoldenTweetButton");
            Assert.Contains(play.Lines, l => l.StartsWith("open https://twitter.com/intent/tweet?url=https%3A%2F%2Fshare.example%2Fshare%2Fmain%2F"));
            Assert.Contains("UnlockChara_SENPAI", play.Screen());
            play.Do("click UnlockCloseButton");
            Assert.Contains("Select_SENPAI", play.Screen());
            play.Do("click GoldenTweetButton");
            // A second golden share opens no unlock panel for the character already unlocked.
            Assert.DoesNotContain("UnlockChara_SENPAI", play.Screen());
        }
    }
}
