// The host's scene for game 1 (the race): its view, the track, the runner's UI and the witches,
// with inspector values chosen so that a player tapping a few times a second wins and one who
// stops is caught.
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static partial class Scene
{
    /// <summary>
    /// Builds the race view and wires each object the Game1 component reads into a named field. The
    /// returned view is the fourth entry (index 3) of the array that Scene.Build hands to the view
    /// manager.
    /// </summary>
    static ViewBase BuildGame1()
    {
        var view = View<InGame1View>("InGame1View");
        var field = Obj("Game1Field", view.gameObject);
        // Two track images are created as children of the field and handed to the game as
        // transforms, not as images.
        var tracks = Fill(2, i => Img("Track" + i, field, "BG_Track").transform);
        var startTrack = Img("StartTrack", field, "BG_Start").transform;
        var goalTrack = Img("GoalTrack", field, "BG_Goal").transform;
        // Two witches. This count also sizes overEnemy and the witch speed table further down, so
        // changing it grows both.
        var enemies = Fill(2, i => Witch("Witch" + i, field));
        var mobs = Fill(3, i => Add<ActorChara>(Chara("Mob" + i, field)));
        var sweat = Add<ActorSweat>("Sweat", field);
        // The four sweat images go to the sweat actor itself; the game only receives the actor,
        // through sweatObj.
        Set(sweat, "sweats", Fill(4, i => Img("Sweat" + i, sweat.gameObject, "FX_Sweat").gameObject));

        // The game component has to exist before the run button below is created, because that
        // button binds the game's OnClickRunButton handler.
        var game = Add<Game1>("Game1", field);
        Set(view, "game", game);
        var ui = Obj("Game1UI", view.gameObject);
        Btn("RunButton", ui, game.OnClickRunButton);
        Btn("Game1MenuButton", ui, GameManager.Instance.OnClickMenuButton);
        // The same meterPlus image goes both to the gauge effect here and to the game below, so
        // both of them act on one object.
        var meterPlus = Img("MeterPlus", ui, "UI_MeterPlus");
        var maxGauge = Img("MaxSpeedGauge", ui, "UI_MaxSpeedGauge");
        var gaugeEffect = Add<Game1MaxSpeedEff>(ui);
        Set(gaugeEffect, "imageGuagePlus", meterPlus);
        Set(gaugeEffect, "ImageMaxSpeedGuagePlus", maxGauge);
        Set(gaugeEffect, "size", new Vector2(400f, 40f));

        Set(game, "UIRoot", ui);
        Set(game, "meterPlus", meterPlus);
        Set(game, "meterPlusRed", Img("MeterPlusRed", ui, "UI_MeterPlusRed"));
        Set(game, "meterMinus", Img("MeterMinus", ui, "UI_MeterMinus"));
        // Each caption's name comes from casting its index to Game1.RunZone, so index 2 is named
        // after the member of that enum whose value is 2.
        Set(game, "captionsA", Fill(4, i => Img("Caption" + (Game1.RunZone)i, ui, "UI_Caption" + i).gameObject));
        Set(game, "buttonOver", Img("ButtonOver", ui, "UI_ButtonOver").gameObject);
        Set(game, "maxSpeedFX", Img("MaxSpeedFX", ui, "FX_MaxSpeed").gameObject);
        Set(game, "hiScore", Imgs("Game1HiScoreDigit", ui, 4));
        Set(game, "myScore", Imgs("Game1ScoreDigit", ui, 4));
        Set(game, "tracks", tracks);
        Set(game, "startTrack", startTrack);
        Set(game, "goalTrack", goalTrack);
        Set(game, "sweatObj", sweat);
        var overBg = Img("OverBg", view.gameObject, "BG_Over").gameObject;
        Set(game, "overBg", overBg);
        // There is one over-screen witch per chase witch, built under the over background, so they
        // appear only while that background is active.
        Set(game, "overEnemy", Fill(enemies.Length, i => Img("OverWitch" + i, overBg, "UI_OverWitch" + i).gameObject));
        Set(game, "resultOverBg", Img("ResultOverBg", view.gameObject, "BG_ResultOver").gameObject);
        Set(game, "enemies", enemies);
        Set(game, "mobs", mobs);

        // 走行パラメータ（キャラクター順）
        Set(game, "goalDist", 4000f);
        // The four thresholds rise from 10 to 100. Each per-character array below is requested
        // with a count of 11, matching the 11 names in Charas.
        Set(game, "zoneThreshold", new[] { 10f, 40f, 70f, 100f });
        Set(game, "zoneUpSpeed", Each(11, 8f));
        Set(game, "zoneUpSpeedMax", Each(11, 6f));
        Set(game, "zoneDownSpeed", Each(11, 15f));
        Set(game, "zoneDownSpeedMax", Each(11, 40f));
        Set(game, "runSpeedMin", Each(11, 200f));
        Set(game, "runSpeedMax", Each(11, 400f));
        Set(game, "runSpeedSpecial", Each(11, 600f));
        Set(game, "runSpeedTurbo", Each(11, 500f));
        Set(game, "tumbleTime", 1.5f);
        Set(game, "playerRunSpeedRate", Each(11, 1f));
        Set(game, "playerStaminaRate", Each(11, 1f));
        Set(game, "playerRestartRate", Each(11, 0.5f));
        Set(game, "initPlayerStamina", 100f);
        Set(game, "consumeStamina", 3f);
        Set(game, "recoverStamina", 10f);
        Set(game, "powerRate", 1f);

        // 魔女：右から追ってくる。ゲージ段階ごとの速度（0:転倒中 1～9:ゲージ）
        Set(game, "enemyStartPos", 900f);
        // The start and end positions are both 900, which is the same right-hand position.
        Set(game, "enemyEndPos", 900f);
        Set(game, "enemyCatchDist", 60f);
        Set(game, "EnemyAppearDist", 400f);
        float[] witchSpeed = { 300f, 120f, 80f, 40f, 0f, -40f, -80f, -120f, -160f, -200f };
        // The table gets enemies.Length × 10 = 20 entries, and entry i reads witchSpeed[i % 10],
        // so both witches share the same ten speeds. For example, entries 0 and 10 give 300, entry
        // 13 gives 40 and entry 19 gives -200.
        Set(game, "enemyRunSpeed", Fill(enemies.Length * witchSpeed.Length, i => witchSpeed[i % witchSpeed.Length]));
        Set(game, "mobSpeedMin", 150f);
        Set(game, "mobSpeedMax", 350f);
        return view;
    }

    // a witch: an Animator that takes the "hit" trigger when she catches the runner
    static ActorChara Witch(string name, GameObject parent)
    {
        var witch = Obj(name, parent);
        // The Animator sits on the image child, while ActorChara goes on the parent object. That
        // parent is what the caller receives.
        Add<Animator>(Img(name + "Image", witch, "CH_" + name).gameObject);
        return Add<ActorChara>(witch);
    }
}
