// The host's scene for game 3 (the witch's pole): its view, the field with the character's marker,
// the witches, minions, shots and effects as prefabs, and inspector values chosen so that a player
// who keeps tapping fells the witch within the time limit.
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static partial class Scene
{
    /// <summary>
    /// Builds the pole view: the field and the player marker, the tap indicator and score digits,
    /// prefabs for shots, effects, witches and minions, and the attack and respawn parameters.
    /// </summary>
    static ViewBase BuildGame3()
    {
        var view = View<InGame3View>("InGame3View");
        var field = Obj("Game3Field", view.gameObject);
        field.transform.localPosition = new Vector3(375f, 667f, 0f);
        var player = Obj("Game3Player", field);
        // The player sits 450 below the field's origin, and enemyPosition is 400 above it, so the
        // two are 850 apart in field units.
        player.transform.localPosition = new Vector3(0f, -450f, 0f);
        var game = Add<Game3>("Game3", field);
        Set(view, "game", game);
        var ui = Obj("Game3UI", view.gameObject);
        Btn("Game3MenuButton", ui, GameManager.Instance.OnClickMenuButton);
        Set(game, "UIroot", ui);
        Set(game, "animCtrl", Add<Animator>(Img("Game3Bg", field, "BG_Game3").gameObject));
        Set(game, "indicator", Add<CanvasGroup>(Img("Game3Indicator", ui, "UI_TapHere").gameObject));
        Set(game, "hiScore", Imgs("Game3HiScoreDigit", ui, 4));
        Set(game, "myScore", Imgs("Game3ScoreDigit", ui, 4));
        Set(game, "playerGameObject", player);
        // hardPoint and playerGameObject both refer to the same marker object.
        Set(game, "hardPoint", player.transform);

        // プレハブ：ショット（キャラクター順）、エフェクト、魔女と雑魚（イインチョウ、イキガミ、ワルプルギス）
        Set(game, "shotPrefab", Fill(11, i => Add<Game3Arrow>(Img("Game3Shot_" + Charas[i], Prefabs, "FX_Shot_" + Charas[i]).gameObject).gameObject));
        Set(game, "hitPrefab", Effect("Game3Hit"));
        Set(game, "destroyPrefab", Effect("Game3Destroy"));
        Set(game, "missShotEffect", Effect("Game3Miss"));
        Set(game, "effectPrefab", new[] { Effect("Game3Special") });
        Set(game, "witchPrefab", Fill(3, i => Add<Game3Enemy>(Img("PoleWitch" + i, Prefabs, "CH_PoleWitch" + i).gameObject).gameObject));
        Set(game, "minionPrefab", Fill(3, i =>
        {
            var minion = Add<Game3Minion>(Img("Minion" + i, Prefabs, "CH_Minion" + i).gameObject);
            // The minion's Animator is added to the minion's own object and also stored in its
            // mecanim field.
            minion.mecanim = Add<Animator>(minion.gameObject);
            return minion.gameObject;
        }));
        Set(game, "enemyPosition", new[] { new Vector3(0f, 400f, 0f) });
        // Both position arrays hold the same single point, 400 above the field's origin.
        Set(game, "enemyPositionTo", new[] { new Vector3(0f, 400f, 0f) });

        // キャラ別パラメータ：矢か魔法か、火力、弾速、攻撃音、範囲、多段
        SE[] attackSE = { SE.POLE_BOW, SE.POLE_SPEAR, SE.POLE_FAN, SE.POLE_BLOW1, SE.POLE_BLOW2,
            SE.POLE_BOW, SE.POLE_GUN1, SE.POLE_CUT, SE.POLE_GUN2, SE.POLE_SPEAR, SE.POLE_CANCER };
        // arrow is true only for POLE_BOW, POLE_GUN1 and POLE_GUN2, and multi is 3 only for
        // POLE_GUN2. For example, index 0 (POLE_BOW) gives an arrow with multi 1, index 1
        // (POLE_SPEAR) gives no arrow, and index 8 (POLE_GUN2) gives an arrow with multi 3.
        // attackSE must keep 11 entries because all 11 indices read it.
        game.parameters = Fill(11, i => new Game3Param
        {
            arrow = attackSE[i] == SE.POLE_BOW || attackSE[i] == SE.POLE_GUN1 || attackSE[i] == SE.POLE_GUN2,
            power = 1f, speed = 1f, attackSE = attackSE[i], radius = 40f,
            multi = attackSE[i] == SE.POLE_GUN2 ? 3 : 1,
        });
        game.attackPowerBase = 40f;
        game.allowSpeed = 60f;
        game.WitchHitpoint = new[] { 600f, 600f, 600f };
        game.MinionHitpoint = new[] { 20f, 20f, 20f };
        game.damageRateNear = Each(20, 100f);
        game.damageRateFar = Each(20, 100f);
        game.respownWait = 1f;
        game.respownMaxCount = 20;
        // Builds sixty entries: 2 at every index divisible by 5 (0, 5 … 55, twelve in all) and 0
        // elsewhere. All three respawn fields receive this one array, so a write through one of
        // them shows in the others.
        var table = Fill(60, i => i % 5 == 0 ? 2 : 0);
        Set(game, "respownTable", table);
        Set(game, "respownTable2", table);
        Set(game, "respownTable3", table);
        // The three knock-back values fall from 30 to 10.
        Set(game, "knockBack", new[] { 30f, 20f, 10f });
        return view;
    }
}
