// The host's scene: what the Unity scene would hold. Managers, dialogs, the seven views and their
// children, prefabs kept inactive, placeholder art and the inspector values the code reads.
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Spine.Unity;
using static SceneKit;

public static partial class Scene
{
    /// <summary>
    /// Names for indices 0 to 10 come from CharaNo's ToString. Every per-character object below is
    /// named with Charas[i], so index i refers to the same character in prefabs, dialogs, the
    /// select panel and the result screen.
    /// </summary>
    public static readonly string[] Charas = SceneKit.Fill(11, i => ((CharaNo)i).ToString());

    /// <summary>
    /// Parent for prefabs and effect templates. Host.Show walks only the current view and three
    /// overlays, so nothing under this object is ever printed.
    /// </summary>
    public static GameObject Prefabs;
    /// <summary>
    /// Built once and shared: this same array goes to the game1, game2 and game3 prefab fields of
    /// the game manager.
    /// </summary>
    public static GameObject[] CharaPrefabs;
    /// <summary>
    /// Host.Click refuses every tap while this panel is active. The view manager gets the same
    /// object through maskPanel.
    /// </summary>
    public static GameObject MaskPanel;
    /// <summary>
    /// Kept here so that Host.Show can read its current entry for the sound= line.
    /// </summary>
    public static AudioMixer Mixer;
    /// <summary>
    /// Host.Show searches this array by name to find the view it prints.
    /// </summary>
    public static ViewBase[] Views;

    /// <summary>
    /// Builds the whole scene in a fixed order. First the character prefabs and the managers,
    /// mostly under SystemManager, then the game manager's own children, then the dialogs, and last
    /// the seven views.
    /// </summary>
    public static void Build()
    {
        // Objects is cleared first so that a second Build starts from an empty set instead of
        // adding to the objects of an earlier one.
        Objects.Clear();
        var system = Obj("SystemManager", (Transform)null);
        Prefabs = Obj("Prefabs", (Transform)null, false);
        // Eleven character prefabs are built under Prefabs, one per name in Charas, in the same
        // order.
        CharaPrefabs = Fill(11, i => Chara("Chara_" + Charas[i], Prefabs));
        // Each character prefab also gets an AudioEvent component.
        foreach (var prefab in CharaPrefabs) Add<AudioEvent>(prefab);

        // マネージャー
        var systemManager = Add<SystemManager>(system);
        // The main camera is shared: the system manager, the tap effect and the blur component
        // below all use it.
        var camera = Add<Camera>("MainCamera", system);
        Set(systemManager, "mainCamera", camera);
        Set(systemManager, "panelCamera", Obj("PanelCamera", system));
        Add<SaveData>("SaveData", system);
        var viewManager = Add<ViewManager>("ViewManager", system);
        MaskPanel = Obj("MaskPanel", system, false);
        Set(viewManager, "maskPanel", MaskPanel);
        var audio = Add<AudioManager>("AudioManager", system);
        Mixer = new AudioMixer();
        Set(audio, "audioMixer", Mixer);
        Set(audio, "audioMixerGroup", new AudioMixerGroup());
        // Both snapshots are given names so they can be told apart when printed.
        Set(audio, "muteSnapshot", new[] { new AudioMixerSnapshot { name = "Mute" } });
        Set(audio, "unmuteSnapshot", new[] { new AudioMixerSnapshot { name = "Unmute" } });
        Add<SpriteManager>("SpriteManager", system);
        Add<StringManager>("StringManager", system);
        Add<InputManager>("InputManager", system);
        // GameManager, EffectManager, PopWindowManager and the mute button are root objects rather
        // than children of SystemManager. Three of them are the overlays that Host.Show lists with
        // every screen.
        var gameManager = Add<GameManager>("GameManager", (GameObject)null);
        Add<CharacterUnlockManager>("CharacterUnlockManager", system);
        Add<FoxEventManager>("FoxEventManager", system);
        Add<HeaderManager>("HeaderManager", system);
        // The blur component is added to the main camera's object and then handed to the
        // post-effect manager.
        Set(Add<PostEffectManager>("PostEffectManager", system), "blueOptimizedEffect", Add<UnityStandardAssets.ImageEffects.BlurOptimized>(camera.gameObject));
        Add<URLNetworkManager>("URLNetworkManager", system);
        var effectManager = Add<EffectManager>("EffectManager", (GameObject)null);
        Set(effectManager, "EffectParent", effectManager.transform);
        // The effect list holds one effect, built by Effect and kept under Prefabs like the
        // others.
        effectManager.EffectList = new[] { Effect("Effect0") };
        var mute = Add<SoundMuteButtonManager>("SoundMuteButtonManager", system);
        // The mute button is made at root level with the false flag, bound to the mute manager's
        // handler, and stored as its GameObject.
        Set(mute, "muteButtonObject", Btn("MuteButton", (GameObject)null, mute.OnClickMuteButton, false).gameObject);
        var tap = Add<TapEffect>("TapEffect", system);
        Set(tap, "tapEffect_01", Add<ParticleSystem>("TapEffect01", tap.gameObject));
        Set(tap, "tapEffect_02", Add<ParticleSystem>("TapEffect02", tap.gameObject));
        Set(tap, "_camera", camera);

        // The game manager and the dialogs are built before the views, because the game views read
        // GameManager.Instance while they bind their menu buttons.
        BuildGameManager(gameManager);
        BuildDialogs();

        // 画面
        Views = new ViewBase[]
        {
            BuildLogo(), BuildTitle(), BuildHome(),
            BuildGame1(), BuildGame2(), BuildGame3(),
            BuildResult(),
        };
        Set(viewManager, "views", Views);
    }

    // an effect prefab: it removes itself when its particles are done
    public static GameObject Effect(string name)
    {
        var go = Obj(name, Prefabs);
        var effect = Add<ActorEffect>(go);
        // The particle array holds a single system, added to the effect's own object.
        effect.particle = new[] { Add<ParticleSystem>(go) };
        return go;
    }

    static void BuildGameManager(GameManager gm)
    {
        var root = gm.gameObject;
        // The time-up, failed, finish, goal and countdown images are all created with the false
        // flag under the game manager's own object.
        Set(gm, "timeUpGame2Obj", Img("TimeUpGame2", root, "UI_TimeUpGame2", false).gameObject);
        Set(gm, "timeUpGame3Obj", Img("TimeUpGame3", root, "UI_TimeUpGame3", false).gameObject);
        Set(gm, "failedObj", Img("Failed", root, "UI_Failed", false).gameObject);
        Set(gm, "finishObj", Img("Finish", root, "UI_Finish", false).gameObject);
        Set(gm, "goalObj", Img("Goal", root, "UI_Goal", false).gameObject);
        Set(gm, "startCountDown", Img("StartCountDown", root, "UI_StartCountDown", false).gameObject);

        var menu = Obj("Menu", root, false);
        Set(gm, "menu_Contents", menu);
        // Four instruction images and four title images, indexed 0 to 3 under the menu.
        Set(gm, "menuInstructions", Fill(4, i => Img("MenuInstruction" + i, menu, "UI_Instruction" + i).gameObject));
        Set(gm, "menuTitles", Fill(4, i => Img("MenuTitle" + i, menu, "UI_MenuTitle" + i).gameObject));
        Btn("MenuCloseButton", menu, gm.OnClickCloseButton);
        // Each pair holds a plain object at index 0 and a button at index 1. Menu A's button goes
        // home and menu B's button retries.
        Set(gm, "menuButtonA", new[] { Obj("MenuButtonA0", menu), Btn("MenuHomeButton", menu, gm.OnClickHomeButton).gameObject });
        Set(gm, "menuButtonB", new[] { Obj("MenuButtonB0", menu), Btn("MenuRetryButton", menu, gm.OnClickRetryButton).gameObject });

        var time = Add<ActorDispTime>("DispTime", root, false);
        // The time display gets four digits and a new-record image. The distance display below
        // gets five digits, three unit images and its own new-record image.
        Set(time, "digits", Imgs("DispTimeDigit", time.gameObject, 4));
        Set(time, "newRecord", Img("DispTimeNewRecord", time.gameObject, "UI_NewRecord").gameObject);
        Set(gm, "actorDispTime", time);
        var distance = Add<ActorDispDistance>("DispDistance", root, false);
        Set(distance, "digits", Imgs("DispDistanceDigit", distance.gameObject, 5));
        Set(distance, "units", Imgs("DispDistanceUnit", distance.gameObject, 3));
        Set(distance, "newRecord", Img("DispDistanceNewRecord", distance.gameObject, "UI_NewRecord").gameObject);
        Set(gm, "actorDispDistance", distance);

        // All three games receive the same CharaPrefabs array, so a change to one of its slots
        // reaches every game.
        Set(gm, "game1Prefabs", CharaPrefabs);
        Set(gm, "game2Prefabs", CharaPrefabs);
        Set(gm, "game3Prefabs", CharaPrefabs);
        // One empty special object per character, named in Charas order, plus two run objects, all
        // kept under Prefabs.
        Set(gm, "game1fxPrefabs", Fill(11, i => Obj("Game1Special_" + Charas[i], Prefabs)));
        Set(gm, "game1fxRun1", Obj("Game1Run1", Prefabs));
        Set(gm, "game1fxRun2", Obj("Game1Run2", Prefabs));
    }

    static void BuildDialogs()
    {
        var pop = Add<PopWindowManager>("PopWindowManager", (GameObject)null);
        // Creates one window per PopWindow value below MAX, named after its enum member. Each
        // window gets one Animator on itself and a second one on a child named with Sub.
        Set(pop, "popWindows", Fill((int)PopWindow.MAX, i =>
        {
            var window = Add<PopWindowBase>("PopWindow" + (PopWindow)i, pop.gameObject);
            window.animator = Add<Animator>(window.gameObject);
            window.animator2 = Add<Animator>("PopWindow" + (PopWindow)i + "Sub", window.gameObject);
            return window;
        }));

        // Each dialog below sits under PopWindowManager with a root child. The root is set on the
        // controller, and the controller is then set on the manager.
        var unlock = Add<CharacterUnlockDialogController>("CharacterUnlockDialog", pop.gameObject);
        var root = Obj("CharacterUnlockRoot", unlock.gameObject);
        Set(unlock, "root", root);
        Set(unlock, "characterObjects", Fill(11, i => Img("UnlockChara_" + Charas[i], root, "UI_Chara_" + Charas[i]).gameObject));
        Btn("UnlockCloseButton", root, unlock.OnClickCloseButton);
        Set(pop, "characterUnlockDialogController", unlock);

        var tob = Add<TOBDialogController>("TOBDialog", pop.gameObject);
        root = Obj("TOBRoot", tob.gameObject);
        Set(tob, "root", root);
        Txt("TOBText", root, "Terms of use");
        Btn("TOBCloseButton", root, tob.OnClickCloseButton);
        Set(pop, "tobDialogController", tob);

        var retry = Add<NetworkRetryDialogController>("NetworkRetryDialog", pop.gameObject);
        root = Obj("NetworkRetryRoot", retry.gameObject);
        Set(retry, "root", root);
        Btn("NetworkRetryButton", root, retry.OnClickRetryButton);
        Set(pop, "networkRetryDialogController", retry);

        var update = Add<ApplicationUpdateDialogController>("ApplicationUpdateDialog", pop.gameObject);
        root = Obj("ApplicationUpdateRoot", update.gameObject);
        Set(update, "root", root);
        Txt("ApplicationUpdateText", root, "Please update the app");
        Set(pop, "applicationUpdateDialogController", update);

        var twitter = Add<TwitterCheckDialogController>("TwitterCheckDialog", pop.gameObject);
        root = Obj("TwitterCheckRoot", twitter.gameObject);
        Set(twitter, "root", root);
        Btn("TwitterCheckOkButton", root, twitter.OnClickOkButton);
        Btn("TwitterCheckCloseButton", root, twitter.OnClickCloseButton);
        Set(pop, "twitterCheckDialogController", twitter);
    }

    static T View<T>(string name) where T : ViewBase
    {
        // Every view is a root object made with the false flag; the seven results are collected in
        // Build.
        return Add<T>(name, (GameObject)null, false);
    }

    static ViewBase BuildLogo()
    {
        var logo = View<LogoView>("LogoView");
        Img("Logo", logo.gameObject, "UI_Logo");
        Set(logo, "LogoTime", 2f);
        // This must equal the name BuildTitle gives the title view, because that view is a root
        // object named "TitleView".
        Set(logo, "NextViewName", "TitleView");
        return logo;
    }

    static ViewBase BuildTitle()
    {
        var title = View<TitleView>("TitleView");
        var go = title.gameObject;
        Img("TitleLogo", go, "UI_Title");
        Set(title, "campaignBeforeImageObject", Img("CampaignBeforeImage", go, "UI_CampaignBefore").gameObject);
        var campaign = Btn("CampaignImage", go, title.OnClickCampaignButton);
        Set(title, "campaignImageObject", campaign.gameObject);
        Set(title, "campaignEndImageObject", Img("CampaignEndImage", go, "UI_CampaignEnd").gameObject);
        Set(title, "tapToStartImageObject", Img("TapToStart", go, "UI_TapToStart").gameObject);
        Set(title, "beforeLabelImageObject", Img("BeforeLabel", go, "UI_BeforeLabel").gameObject);
        // The start button is made with the false flag. So is the TobPanel below, which holds the
        // terms controls.
        Set(title, "startButtonObject", Btn("StartButton", go, title.OnClickStartButton, false).gameObject);

        var tobRoot = Obj("TobPanel", go, false);
        var tob1 = Obj("Tob1", tobRoot);
        Set(title, "tobRootObject", tobRoot);
        Set(title, "tob1Object", tob1);
        Btn("TobButton", tob1, title.OnClickTobButton);
        // Both toggles report to the same OnChangeToggle handler.
        Set(title, "tobToggle", Tgl("TobToggle", tob1, title.OnChangeToggle));
        Set(title, "notDataChangeToggle", Tgl("NotDataChangeToggle", tob1, title.OnChangeToggle));
        Set(title, "gameStartButton", Btn("Tob1StartButton", tob1, title.OnClickTob1StartButton));
        Btn("Tob1CloseButton", tob1, title.OnClickTob1CloseButton);
        return title;
    }

    static ViewBase BuildHome()
    {
        var home = View<HomeView>("HomeView");
        var go = home.gameObject;

        var spineRoot = Obj("SpineRoot", go);
        Set(home, "spineRoot", spineRoot);
        var charaButton = Btn("CharaButton", spineRoot, home.OnClickSpineCharacterButton);
        // The eleven home characters are made under the character button with the false flag. The
        // lookup below therefore passes true to GetComponentInChildren so that inactive objects
        // are searched too.
        var spines = Fill(11, i => Chara("HomeChara_" + Charas[i], charaButton.gameObject, false));
        Set(home, "selectSpineCharacterObjects", spines);
        Set(home, "selectSpineCharacterSkeletonAnimations", Fill(11, i => spines[i].GetComponentInChildren<SkeletonAnimation>(true)));
        Set(home, "buttonHandler", Add<ButtonHandler>(charaButton.gameObject));

        var bestChara = Fill(3, i => Obj("BestScoreChara" + (i + 1), go));
        var bestImage = Fill(3, i => Img("BestScoreCharaImage" + (i + 1), bestChara[i]));
        // Field names are built from the loop index, so i = 0 fills bestScoreCharacterObject1 and
        // bestScoreCharacterImage1.
        for (int i = 0; i < 3; i++)
        {
            Set(home, "bestScoreCharacterObject" + (i + 1), bestChara[i]);
            Set(home, "bestScoreCharacterImage" + (i + 1), bestImage[i]);
        }
        Set(home, "bestScoreCharacterSprites", Fill(11, i => Art("UI_Best_" + Charas[i])));
        Set(home, "bestScoreNewIconObjects", Fill(3, i => Img("BestScoreNew" + (i + 1), go, "UI_New").gameObject));
        // The digit counts 4, 8 and 4 match the score digit counts that the game 1, game 2 and
        // game 3 views use.
        Set(home, "baseScoreNumberImages1", Imgs("BestScore1Digit", go, 4));
        Set(home, "baseScoreNumberImages2", Imgs("BestScore2Digit", go, 8));
        Set(home, "baseScoreNumberImages3", Imgs("BestScore3Digit", go, 4));

        Set(home, "buttonActiveBaseImageObject", Obj("GameButtonActiveBase", go));
        Set(home, "buttonActiveImageObjects", Fill(3, i => Img("GameButtonActive" + (i + 1), go, "UI_GameButtonActive").gameObject));
        for (int i = 0; i < 3; i++)
        {
            // The three game buttons carry only a ButtonPressController and no Button. Host.Click
            // drives such an object with pointer down and then up.
            Set(home, "buttonPressController" + (i + 1), Add<ButtonPressController>("Game" + (i + 1) + "Button", go));
        }

        var select = Btn("SelectButton", go, home.OnClickSelectButton);
        Set(home, "selectCharacterNewImageObject", Img("SelectNew", select.gameObject, "UI_New").gameObject);
        Set(home, "campaignButtonObject", Btn("CampaignButton", go, home.OnClickSpecialBanner).gameObject);
        Set(home, "campaignEndImageObject", Img("CampaignEndImage", go, "UI_CampaignEnd").gameObject);
        Btn("MainBanner", go, home.OnClickMainBanner);
        Btn("TermsButton", go, home.OnClickMenuTOBButton);
        Btn("QAndAButton", go, home.OnClickQAndAButton);

        Set(home, "selectPanelController", BuildSelectPanel(go));
        return home;
    }

    static SelectPanelController BuildSelectPanel(GameObject home)
    {
        var panel = Add<SelectPanelController>("SelectPanel", home);
        var root = Obj("SelectPanelRoot", panel.gameObject, false);
        Set(panel, "root", root);
        var unlockRoots = new GameObject[11];
        var backIconRoots = new GameObject[11];
        var deselect = new GameObject[11];
        var selected = new GameObject[11];
        var locked = new GameObject[11];
        var newIcons = new GameObject[11];
        for (int i = 0; i < 11; i++)
        {
            // Copying i into index gives each button's lambda its own value. A C# for loop shares
            // one variable across passes, so a lambda capturing i would see 11 on every click.
            int index = i;
            var slot = Obj("Slot_" + Charas[i], root);
            backIconRoots[i] = Obj("SlotBack_" + Charas[i], slot);
            unlockRoots[i] = Btn("Select_" + Charas[i], slot, () => panel.OnClickUnlockCharacterButton(index)).gameObject;
            deselect[i] = Img("Deselect_" + Charas[i], unlockRoots[i], "UI_Face_" + Charas[i]).gameObject;
            selected[i] = Img("Selected_" + Charas[i], unlockRoots[i], "UI_FaceSelected_" + Charas[i]).gameObject;
            newIcons[i] = Img("SelectNew_" + Charas[i], unlockRoots[i], "UI_New").gameObject;
            // The lock image sits beside the select button in the slot, not under it, so it stays
            // visible even when the button's branch is hidden.
            locked[i] = Img("Locked_" + Charas[i], slot, "UI_Locked").gameObject;
        }
        // All six arrays are indexed by character, so slot i's parts sit at index i in each of
        // them.
        Set(panel, "characterUnlockRootObjects", unlockRoots);
        Set(panel, "characterDeselectImageObjects", deselect);
        Set(panel, "characterSelectImageObjects", selected);
        Set(panel, "characterLockImageObjects", locked);
        Set(panel, "characterNewIconObjects", newIcons);
        Set(panel, "characterSelectBackIconRootObjects", backIconRoots);
        Set(panel, "characterSelectIconObject", Img("SelectIcon", root, "UI_SelectIcon").gameObject);
        Set(panel, "characterSelectBackIconObject", Img("SelectBackIcon", root, "UI_SelectBackIcon").gameObject);
        Set(panel, "goldenTwitterButtonObject", Btn("GoldenTweetButton", root, panel.OnClickGoldenTwitterButton).gameObject);
        Btn("DecideButton", root, panel.OnClickDecideButton);
        Btn("SelectCloseButton", root, panel.OnClickCloseButton);
        return panel;
    }

    static ViewBase BuildResult()
    {
        var result = View<ResultView>("ResultView");
        var go = result.gameObject;
        Set(result, "gameNameBackgroundObjects", Fill(3, i => Img("ResultGameName" + (i + 1), go, "UI_GameName" + (i + 1)).gameObject));
        Set(result, "fireUpObjects", Fill(3, i => Obj("ResultFireUp" + (i + 1), go)));
        var clear = Obj("ClearContainer", go);
        var failed = Img("FailedContainer", go, "UI_Failed").gameObject;
        Set(result, "clearContainerRoot", clear);
        Set(result, "failedContainerRoot", failed);
        Set(result, "newRecordImageObject", Img("NewRecord", clear, "UI_NewRecord").gameObject);
        Set(result, "characterNameBgImageObjects", Fill(11, i => Img("ResultName_" + Charas[i], clear, "UI_Name_" + Charas[i]).gameObject));
        // The result characters are found with includeInactive set to true, as on the home view,
        // so inactive ones are found as well.
        var spines = Fill(11, i => Chara("ResultChara_" + Charas[i], go));
        Set(result, "characterSpineObjects", spines);
        Set(result, "SkeletonAnimations", Fill(11, i => spines[i].GetComponentInChildren<SkeletonAnimation>(true)));

        var sec = Obj("ScoreSec", clear);
        Set(result, "scoreSecObject", sec);
        Set(result, "clearSecImages", Imgs("ClearSecDigit", sec, 4));
        Set(result, "clearTimeLabelImageObject", Img("ClearTimeLabel", clear, "UI_ClearTime").gameObject);
        var distance = Obj("ScoreDistance", clear);
        Set(result, "scoreDistanceObjectRoot", distance);
        Set(result, "clearDistanceLabelImageObject", Img("ClearDistanceLabel", clear, "UI_ClearDistance").gameObject);
        var distance1 = Obj("Distance", distance);
        var distance2 = Obj("Distance2", distance);
        // There are two distance layouts: the first has six digits, and the second has five digits
        // followed by three unit images.
        Set(result, "clearDistance", new[] { distance1, distance2 });
        Set(result, "clearDistanceImages", Imgs("ClearDistanceDigit", distance1, 6));
        Set(result, "clearDistanceImages2", Imgs("ClearDistance2Digit", distance2, 5));
        // The three unit images are fixed children of the second layout and are never handed to
        // the result view.
        Img("ClearDistance2Unit", distance2, "UI_NumberFont2_13");
        Img("ClearDistance2Unit2", distance2, "UI_NumberFont2_14");
        Img("ClearDistance2Unit3", distance2, "UI_NumberFont2_11");

        Set(result, "campaignImageObject", Img("ResultCampaignImage", go, "UI_Campaign").gameObject);
        Set(result, "tweetButtonObject", Btn("TweetButton", go, result.OnClickTweetButton).gameObject);
        Btn("ReturnButton", go, result.OnClickReturnButton);
        Btn("ResultRetryButton", go, result.OnClickRetryButton);
        return result;
    }
}
