/*
 * Checks the character select panel: new and locked markers, choosing without deciding, and a
 * decided choice that lasts across launches and into a game.
 */
using Xunit;

public class SelectTests
{
    [Fact]
    public void ChoosingDecidingAndClosingTheSelectPanel()
    {
        var play = new Play().ToHome();
        CharacterUnlockManager.Instance.SetUnlockFlag(CharacterUnlockManager.UnlockType.Game3ScoreShare);
        // The unlock flag is set and the game relaunched, so home starts with a new-character
        // marker.
        play.Launch().Do("wait 3\nclick StartButton\nwait 0.5");
        Assert.Contains("SelectNew sprite=UI_New", play.Screen());

        play.Do("click SelectButton");
        string screen = play.Screen();
        Assert.DoesNotContain("HomeChara_IROHA", screen);
        Assert.Contains("SelectNew_FELICIA sprite=UI_New", screen);
        Assert.Contains("Locked_YACHIYO", screen);
        play.Do("click Select_YACHIYO\nclick Select_FELICIA");
        // Clicking a locked character is refused and changes nothing.
        Assert.Contains("refused click Select_YACHIYO", play.Lines);
        Assert.Contains("Selected_FELICIA", play.Screen());
        Assert.DoesNotContain("Selected_IROHA", play.Screen());
        play.Do("click SelectCloseButton");
        // Closing without Decide keeps the previous character and clears the new markers.
        Assert.Contains("HomeChara_IROHA", play.Screen());
        Assert.DoesNotContain("SelectNew", play.Screen());
        play.Do("click SelectButton");
        // The previous character's slot still carries the back icon after a choice was only tried.
        Assert.Contains("SlotBack_IROHA\n          SelectBackIcon", play.Screen());
        play.Do("click SelectCloseButton");

        play.Do("click SelectButton\nclick Select_FELICIA\nclick DecideButton");
        Assert.Contains("HomeChara_FELICIA", play.Screen());
        // After Decide, the choice survives a relaunch and is the character placed in game 1.
        play.Launch().Do("wait 3\nclick StartButton\nwait 0.5");
        Assert.Contains("HomeChara_FELICIA", play.Screen());
        play.Do("click Game1Button\nwait 1");
        Assert.Contains("Chara_FELICIA(Clone)", play.Screen());
    }
}
