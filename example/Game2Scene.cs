// The host's scene for game 2 (the hammer throw): its view, the input area, the gauges, the
// effects per character, the hammer and the out-of-field events with their directors, with
// inspector values chosen so that each area can be reached by a player's swipes.
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using static SceneKit;

public static partial class Scene
{
    /// <summary>
    /// Builds the hammer-throw view. The game component gets its input area, gauges, backgrounds,
    /// per-character effects and event prefabs through named fields, and a few public fields are
    /// set directly at the end.
    /// </summary>
    static ViewBase BuildGame2()
    {
        var view = View<InGame2View>("InGame2View");
        var field = Obj("Game2Field", view.gameObject);
        var allBg = Obj("Game2Bg", field);
        var bgRoot = Obj("Game2BgRoot", allBg);
        // The scroller sits on the background container. It is given the two tiles that are built
        // under bgRoot, and bgRoot itself.
        var scroll = Add<Game2Scroll>(allBg);
        Set(scroll, "tileTransform", Fill(2, i => Img("Game2Tile" + i, bgRoot, "BG_Game2_" + i).transform));
        Set(scroll, "bgRoot", bgRoot.transform);
        var player = Obj("Game2Player", field);
        var events = Obj("Game2Events", field);

        var game = Add<Game2>("Game2", field);
        Set(view, "game", game);
        var ui = Obj("Game2UI", view.gameObject);
        Btn("Game2MenuButton", ui, GameManager.Instance.OnClickMenuButton);
        var inputArea = Add<RectTransform>("InputArea", ui);
        inputArea.offsetMin = new Vector2(0f, 0f);
        // With offsetMin at (0, 0) and offsetMax at (750, 1000), the rect is 750 wide and 1000
        // high whenever its two anchors meet at one point.
        inputArea.offsetMax = new Vector2(750f, 1000f);
        Set(game, "inputArea", inputArea);
        Set(game, "UIroot", ui);
        Set(game, "levelGague", Img("PowerGauge", ui, "UI_PowerGauge"));
        Set(game, "turndebugRectTransform", Add<RectTransform>("AngleArrow", ui));
        Set(game, "turnRingCanvasGroup", Add<CanvasGroup>("TurnRing", ui));
        Set(game, "angleGagueCanvasGroup", Add<CanvasGroup>("AngleGauge", ui));
        Set(game, "powerGaugeCanvasGroup", Add<CanvasGroup>("PowerGaugeFrame", ui));
        Set(game, "Digits", Imgs("Game2HiScoreDigit", ui, 8));
        Set(game, "defBGObject", Img("Game2Ground", allBg, "BG_Ground").gameObject);
        Set(game, "allBg", allBg);
        Set(game, "game2Scroll", scroll);
        Set(game, "playerGameObject", player);
        Set(game, "eventTransform", events.transform);
        // The hammer is kept under Prefabs, so Host.Show never lists it.
        Set(game, "hammerPrefab", Img("Hammer", Prefabs, "CH_Hammer").gameObject);

        // スピンのエフェクト（パワー段階1～3、キャラクター順）と共通エフェクト（0:回転 1:まどかキャノン）
        string[] fields = { "irohaEffect", "yachiyoEffect", "tsurunoEffect", "feliciaEffect", "sanaEffect",
            "madokaEffect", "homuraEffect", "sayakaEffect", "mamiEffect", "kyokoEffect", "senpaiEffect" };
        // fields and Charas are paired by index. Pass c = 0, for example, creates SpinEffect1_,
        // SpinEffect2_ and SpinEffect3_, each followed by Charas[0], and stores them in fields[0].
        for (int c = 0; c < fields.Length; c++)
        {
            string name = Charas[c];
            Set(game, fields[c], Fill(3, i => Img("SpinEffect" + (i + 1) + "_" + name, Prefabs, "FX_Spin" + (i + 1)).gameObject));
        }
        Set(game, "commonEffect", new[] { Img("SpinEffect0", Prefabs, "FX_Spin0").gameObject, Img("MadokaCanon", Prefabs, "FX_MadokaCanon").gameObject });

        // 場外演出：山、海、宇宙 × 演出種別(0:通常 1:ハズレ 2:アタリ)
        Set(game, "eventPrefab2", Fill(3, i => Event("EventMountain" + i)));
        Set(game, "eventPrefab3", Fill(3, i => Event("EventSea" + i)));
        Set(game, "eventPrefab4", Fill(3, i => Event("EventSpace" + i)));

        // 角度別パワー区分（角度0～90度、パワー0～100）
        game.plaseData = new[]
        {
            Place(30f, 10f, 55f, 75f, 90f),
            Place(60f, 10f, 50f, 70f, 88f),
            Place(90f, 10f, 55f, 75f, 92f),
        };
        Set(game, "charaStrength", Each(11, 1f));
        Set(game, "maximum", 1000f);
        // Keyframe(time, value) gives zero tangents. The curve therefore eases from 0 up to 1 by
        // time 0.95, passing 0.5 at 0.475, and stays flat at 1 from 0.95 to 1.
        game.powerCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.95f, 1f), new Keyframe(1f, 1f));
        game.subPowerLevel = 2f;
        game.cameraChaseTime = 1.5f;
        return view;
    }

    /// <summary>
    /// Packs one angle band; each argument goes to the field of the same name.
    /// </summary>
    static Game2.PlaceData Place(float uplimit, float miss, float ground, float mountain, float sea)
    {
        return new Game2.PlaceData { uplimit = uplimit, miss = miss, ground = ground, mountain = mountain, sea = sea };
    }

    // an out-of-field event: a timeline that plays once, then stops
    static GameObject Event(string name)
    {
        var go = Img(name, Prefabs, "EV_" + name).gameObject;
        // The director goes on the event's own image object, which is kept under Prefabs with the
        // other event prefabs.
        Add<PlayableDirector>(go).duration = 3.0;
        return go;
    }
}
