/*
 * Calls the manager singletons directly in a running scene and checks their printed lines, objects
 * and timers. Covered are analytics tags, timed and looping effects, pop window state, audio
 * pause, jingle and duplicate-sound handling, blur and tap effects, and the speed gauge width.
 * Audio event handlers that are not public are reached by reflection.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

// the public calls that nothing in the game makes yet, made in the running scene
public class PublicCallTests
{
    [Fact]
    public void AnalyticsEventsAreSentUnderTheirTagsName()
    {
        var play = new Play().Do("wait 1");
        FoxEventManager fox = FoxEventManager.Instance;
        // Each event prints its tag's name and the given counter value.
        fox.SetFoxEvent(FoxEventManager.FoxEventTag.CharacterUnlock1, "3");
        fox.SetFoxEvent(FoxEventManager.FoxEventTag.Game3PlayCount, "12");
        Assert.Contains("fox CharacterUnlock1 counter=3", play.Lines);
        Assert.Contains("fox Game3PlayCount counter=12", play.Lines);
        Assert.Equal(FoxEventManager.FoxEventTag.CharacterUnlock10, fox.ConvertUnlockTypeToFoxEventTag(CharacterUnlockManager.UnlockType.GoldenShare));
        Assert.Equal(FoxEventManager.FoxEventTag.CharacterUnlock4, fox.ConvertUnlockTypeToFoxEventTag(CharacterUnlockManager.UnlockType.Game1HighScore));
        // DefaultUnlock has no analytics tag and maps to None.
        Assert.Equal(FoxEventManager.FoxEventTag.None, fox.ConvertUnlockTypeToFoxEventTag(CharacterUnlockManager.UnlockType.DefaultUnlock));
    }

    [Fact]
    public void EffectsAreCreatedWhereAskedAndRemoveThemselves()
    {
        var play = new Play().Do("wait 1");
        EffectManager effects = EffectManager.Instance;
        // Lifetime 0.2 s; without a parent the effect goes under the manager, and z is set to -3
        // whatever is asked.
        GameObject timed = effects.CreateEffect((EffectNo)0, 10f, 20f, 0.2f);
        Assert.Equal(effects.transform, timed.transform.parent);
        Assert.Equal(new Vector3(10f, 20f, -3f), timed.transform.localPosition);
        var parent = new GameObject("Parent");
        // A lifetime of -1 together with Loop keeps this effect alive; it takes the given parent
        // and the UI layer.
        GameObject looping = effects.CreateEffect((EffectNo)0, 0f, 0f, -1f, parent.transform, "UI");
        looping.GetComponent<ActorEffect>().Loop = true;
        Assert.Equal(parent.transform, looping.transform.parent);
        Assert.Equal(LayerMask.NameToLayer("UI"), looping.layer);
        // With only position given, the effect still removes itself; the waits below show it lives
        // past 0.3 s but not past 0.8 s.
        GameObject plain = effects.CreateEffect((EffectNo)0, 0f, 0f);

        play.Do("wait 0.3");
        // Destroyed engine objects compare equal to null, which is how removal is checked.
        Assert.True(timed == null);
        Assert.True(plain != null);
        play.Do("wait 0.5");
        Assert.True(plain == null);
        Assert.True(looping != null);

        GameObject kept = effects.CreateEffect((EffectNo)0, 0f, 0f, 9f);
        // Removes every effect at once, even one with 9 s of life left, within a frame.
        effects.DestroyEfffect();
        play.Do("wait 0.1");
        Assert.True(kept == null);
    }

    [Fact]
    public void PopWindowsOpenCloseBackUpAndTrigger()
    {
        var play = new Play().Do("wait 1");
        PopWindowManager pop = PopWindowManager.Instance;
        PopWindowBase window = pop.StartPopWindow(PopWindow.HowTo);
        Assert.True(window.gameObject.activeSelf);
        Assert.True(pop.IsOpenedPopWindow(PopWindow.HowTo));
        // Opening a window fires the Start trigger on its first animator.
        Assert.Equal("Start", window.animator.lastTrigger);

        pop.PopWindowTrigger(PopWindow.HowTo, "Next");
        pop.PopWindowTrigger2(PopWindow.HowTo, "Sub");
        // The triggers are read after a short wait, not right after the calls.
        play.Do("wait 0.1");
        Assert.Equal("Next", window.animator.lastTrigger);
        Assert.Equal("Sub", window.animator2.lastTrigger);

        pop.CloseAll(true);
        Assert.False(window.gameObject.activeSelf);
        Assert.False(pop.IsOpenedPopWindow(PopWindow.HowTo));
        // Reopens the window that CloseAll closed.
        pop.ReStartPopWindow();
        Assert.True(pop.IsOpenedPopWindow(PopWindow.HowTo));

        pop.ExitPopWindow(PopWindow.HowTo);
        Assert.False(window.gameObject.activeSelf);
        Assert.False(pop.IsOpenedPopWindow(PopWindow.HowTo));
    }

    [Fact]
    public void AnimationSoundEventsAndTheAudioManagersControls()
    {
        var play = new Play().ToHome().Do("click Game1Button\nwait 1");
        AudioEvent audioEvent = Scan.First<AudioEvent>();
        // PLAY and STOP are non-public handlers that animations call by name, so reflection stands
        // in for the animation event.
        MethodInfo playEvent = typeof(AudioEvent).GetMethod("PLAY", BindingFlags.Instance | BindingFlags.NonPublic);
        playEvent.Invoke(audioEvent, new object[] { "HAM_FLY" });
        play.Do("wait 0.05");
        Assert.Contains("PLAY:HAM_FLY", play.Lines);
        Assert.Contains("play mr_se_hammer_13", play.Lines);
        typeof(AudioEvent).GetMethod("STOP", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(audioEvent, new object[] { "HAM_FLY" });
        Assert.Contains("STOP:HAM_FLY", play.Lines);

        AudioManager audio = AudioManager.Instance;
        int start = play.Lines.Count;
        audio.PauseBGM();
        audio.UnPauseBGM();
        // Pausing and then resuming the music prints one play line for the game's music.
        Assert.Equal(new[] { "play mr_bgm_05" }, play.Since(start));
        audio.PlayJingle(JINGLE.WITCH1);
        play.Do("wait 2.5");
        // Skipping the resume line, the lines other than sound effects must be the jingle and then
        // the music again after it ends.
        Assert.Equal(new[] { "play mr_jg_witch_01", "play mr_bgm_05" }, play.Since(start + 1).FindAll(l => !l.Contains("_se_")));
        audio.PlaySE(SE.HAM_SEA1);
        audio.PlaySE(SE.HAM_SEA1);
        play.Do("wait 0.05");
        // Two plays of one effect in the same frame sound only once.
        Assert.Single(play.Lines.FindAll(l => l == "play mr_se_hammer_16"));
        audio.StopSE(SE.HAM_SEA1);
        audio.StopAllSE();
    }

    [Fact]
    public void BlurTapEffectAndMaxSpeedGauge()
    {
        var play = new Play().Do("wait 1");
        var blur = Scan.First<UnityStandardAssets.ImageEffects.BlurOptimized>();
        Assert.False(blur.enabled);
        PostEffectManager.Instance.SetBlurEffectEnable(true);
        Assert.True(blur.enabled);

        var tap = Scan.First<TapEffect>();
        ParticleSystem[] particles = tap.GetComponentsInChildren<ParticleSystem>();
        play.Do("touch 100 200\nwait 0.05\nrelease\nwait 0.05");
        // One touch emits one particle from the first system and five from the second, placed at
        // the touch point with z 10.
        Assert.Equal(1, particles[0].emitted);
        Assert.Equal(5, particles[1].emitted);
        Assert.Equal(new Vector3(100f, 200f, 10f), particles[0].transform.position);

        play.ToHome().Do("click Game1Button\nwait 5\nclick RunButton\nclick RunButton\nwait 0.5");
        float fill = SceneKit.Find("MeterPlus").GetComponent<UnityEngine.UI.Image>().fillAmount;
        Assert.InRange(fill, 0.01f, 0.99f);
        var gauge = SceneKit.Find("MaxSpeedGauge").GetComponent<UnityEngine.UI.Image>();
        // The gauge width follows the fill: 10 px plus 400 px per full fill, e.g. fill 0.5 gives
        // 210, compared to one decimal place.
        Assert.Equal(fill * 400f + 10f, gauge.rectTransform.sizeDelta.x, 1);
    }
}
