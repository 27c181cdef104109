/*
 * Drives the home screen from SaveData. Initialize wires the three game buttons and fills in
 * best-score digits, best-score characters and new-record icons. StartView closes the character
 * select panel, starts the home music and refreshes the new-character and campaign badges.
 * Releasing a game button runs the StartGame coroutine, which clears the new-record flags, saves
 * and switches view. Tapping the shown Spine character starts a looping win animation, and
 * UpdateView times it back to the stand animation; motionCounter and playWinMotion carry that
 * state between the tap, UpdateView and every handler that resets the character.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class HomeView : ViewBase
{
    [SerializeField]
    private SelectPanelController selectPanelController;

    /// <summary>
    /// Seconds elapsed since the win animation started; it only advances while playWinMotion is
    /// true.
    /// </summary>
    private float motionCounter;
    /// <summary>
    /// How long, in seconds, the win animation plays before UpdateView switches back to "stand"; at
    /// the default of 3 and 60 frames per second that is about 180 frames.
    /// </summary>
    public float spineWinMotinTime = 3f;
    /// <summary>
    /// Set by OnClickSpineCharacterButton and cleared by UpdateView, StartGame and
    /// OnClickSelectButton.
    /// </summary>
    private bool playWinMotion;

    #region "Variable"
    [SerializeField]
    private GameObject bestScoreCharacterObject1;
    [SerializeField]
    private GameObject bestScoreCharacterObject2;
    [SerializeField]
    private GameObject bestScoreCharacterObject3;
    [SerializeField]
    private Image bestScoreCharacterImage1;
    [SerializeField]
    private Image bestScoreCharacterImage2;
    [SerializeField]
    private Image bestScoreCharacterImage3;
    [SerializeField]
    private Sprite[] bestScoreCharacterSprites;
    [SerializeField]
    private GameObject[] selectSpineCharacterObjects;
    [SerializeField]
    private SkeletonAnimation[] selectSpineCharacterSkeletonAnimations;
    [SerializeField]
    private GameObject selectCharacterNewImageObject;
    [SerializeField]
    private GameObject[] bestScoreNewIconObjects;
    /// <summary>
    /// The game 1 and game 3 digit arrays hold ones at index 0 up to thousands at index 3, so each
    /// needs at least four entries.
    /// </summary>
    [SerializeField]
    private Image[] baseScoreNumberImages1;
    /// <summary>
    /// Game 2 uses at least eight images: 0 to 2 for the marks chosen from unitCount, and 3 to 7
    /// for ones up to ten-thousands.
    /// </summary>
    [SerializeField]
    private Image[] baseScoreNumberImages2;
    [SerializeField]
    private Image[] baseScoreNumberImages3;
    [SerializeField]
    private GameObject buttonActiveBaseImageObject;
    /// <summary>
    /// One highlight per game button, indexed by the 0, 1 and 2 given to the press controllers.
    /// </summary>
    [SerializeField]
    private GameObject[] buttonActiveImageObjects;
    [SerializeField]
    private ButtonPressController buttonPressController1;
    [SerializeField]
    private ButtonPressController buttonPressController2;
    [SerializeField]
    private ButtonPressController buttonPressController3;
    [SerializeField]
    private GameObject campaignButtonObject;
    [SerializeField]
    private GameObject campaignEndImageObject;
    [SerializeField]
    private GameObject spineRoot;
    [SerializeField]
    private ButtonHandler buttonHandler;

    #endregion



    private const string campaignUrl = "http://www.campaign.example/";

    private const string qAndAUrl = "https://faq.example/?site_domain=default";

    /// <summary>
    /// Queue of character indices whose unlock dialog is still to be shown; CheckUnlockCharacter
    /// fills it and each closed dialog takes the next entry.
    /// </summary>
    private List<int> findUnlockCharacterList = new List<int>();




    #region "Life Cycle"
    public override void Initialize()
    {
        base.Initialize();

        motionCounter = 0;
        playWinMotion = false;

        // Wiring the controllers and then hiding every highlight leaves all three game buttons
        // unlit at start.
        SetButtonPressCallback();
        OnButtonExitCallback();
        UpdateHiScoreText();
        UpdateHiScoreCharacterImage();
        UpdateSelectCharacterImage();
        UpdateScoreNewIcon();
    }

    public override void GrabObjects() { base.GrabObjects(); }

    public override void StartView()
    {
        base.StartView();

        // Starts with the select panel closed and the character shown, the same state
        // CloseCharacterSelectPanelCallback restores.
        DispSelectPanel(false);

        spineRoot.SetActive(true);

        AudioManager.Instance.PlayBGM(BGM.HOME);

        SoundMuteButtonManager.Instance.SetMuteButtonActive(true);

        // Registered here so that closing the panel refreshes the character and its new badge and
        // shows spineRoot again.
        selectPanelController.SetCloseCallback(CloseCharacterSelectPanelCallback);

        UpdateCharacterSelectButtonNewImage();

        UpdateCampaignImageState();
    }


    //アンロックキャラをチェック
    private void CheckUnlockCharacter()
    {
        // Queues, in index order, every character that is enabled (1) but whose unlock dialog has
        // not been shown (0); e.g. EnableChara {1,1,0,1} with UnlockDialogAlreadyDisplay {1,0,0,0}
        // queues 1 and 3, opens 1 now and leaves 3 for that dialog's close callback.
        findUnlockCharacterList.Clear();

        for (int i = 0; i < SaveData.Instance.EnableChara.Length; i++)
        {
            //キャラ使用可能かつ未表示
            if (SaveData.Instance.EnableChara[i] == 1 && SaveData.Instance.UnlockDialogAlreadyDisplay[i] == 0)
            {
                findUnlockCharacterList.Add(i);
            }
        }

        // With nothing to announce, no dialog is opened.
        if (findUnlockCharacterList.Count == 0)
        {
            return;
        }

        int index = findUnlockCharacterList[0];

        findUnlockCharacterList.RemoveAt(0);

        OpenCharacterUnlockDialog(index);
    }

    private void OpenCharacterUnlockDialog(int index)
    {
        int localIndex = index;
       
        // The close callback captures localIndex, so it marks and saves the index this dialog was
        // opened for, then takes and opens the next queued index; dialogs thus appear one after
        // another until the queue is empty.
        PopWindowManager.Instance.OpenCharacterUnlockDialog(localIndex, () =>
        {
            SaveData.Instance.UnlockDialogAlreadyDisplay[localIndex] = 1;
            SaveData.Instance.ExecSaveData();

            if (findUnlockCharacterList.Count > 0)
            {
                int newIndex = findUnlockCharacterList[0];
                findUnlockCharacterList.RemoveAt(0);
                OpenCharacterUnlockDialog(newIndex);
            }
        });
    }




    private void UpdateCharacterSelectButtonNewImage()
    {
        // The badge is shown if any of the first CharaNo.MAX entries of IsNewChara equals 1; the
        // loop stops at the first hit.
        bool hasNewCharacter = false;
        for (int i = 0; i < (int)CharaNo.MAX; i++)
        {
            if (SaveData.Instance.IsNewChara[i] == 1)
            {
                hasNewCharacter = true;
                break;
            }
        }

        if (hasNewCharacter)
        {
            selectCharacterNewImageObject.SetActive(true);
        }
        else
        {
            selectCharacterNewImageObject.SetActive(false);
        }
    }

    /// <summary>
    /// Called by the select panel when it closes; it undoes OnClickSelectButton by showing
    /// spineRoot again and shows the character for the current SelectCharacterIndex.
    /// </summary>
    private void CloseCharacterSelectPanelCallback()
    {
        UpdateSelectCharacterImage();

        UpdateCharacterSelectButtonNewImage();

        spineRoot.SetActive(true);
    }



    public override void UpdateView()
    {
        base.UpdateView();

        if (playWinMotion)
        {
            motionCounter += Time.deltaTime;

            // Once the time reaches spineWinMotinTime, the counter and flag are reset first so
            // this runs once, then the current character is cleared and set to loop "stand" from
            // its setup pose.
            if (motionCounter >= spineWinMotinTime)
            {
                motionCounter = 0f;

                playWinMotion = false;

                selectSpineCharacterSkeletonAnimations[SaveData.Instance.SelectCharacterIndex].ClearState();

                selectSpineCharacterSkeletonAnimations[SaveData.Instance.SelectCharacterIndex].AnimationState.SetAnimation(0, "stand", true);

                selectSpineCharacterSkeletonAnimations[SaveData.Instance.SelectCharacterIndex].Skeleton.SetToSetupPose();
            }
        }
    }

    private void DispSelectPanel(bool flag)
    {
        if (flag)
        {
            selectPanelController.OpenPanel();
        }
        else
        {
            selectPanelController.ClosePanel();
        }
    }
    #endregion

    #region "Callback"
    public void OnClickGame1Button()
    {
        StartCoroutine(StartGame(GameManager.GameViewName1));
    }

    public void OnClickGame2Button()
    {
        StartCoroutine(StartGame(GameManager.GameViewName2));
    }

    public void OnClickGame3Button()
    {
        StartCoroutine(StartGame(GameManager.GameViewName3));
    }

    /// <summary>
    /// Resets the character to "stand", plays the OK sound and turns on the mask panel, then after
    /// 0.1 seconds clears the new-record flags, saves, and hands the view name to GameManager and
    /// ViewManager. Both the OnClickGame handlers and the press-controller release path start this
    /// coroutine.
    /// </summary>
    IEnumerator StartGame(string view)
    {
        motionCounter = 0f;
        playWinMotion = false;

        selectSpineCharacterSkeletonAnimations[SaveData.Instance.SelectCharacterIndex].ClearState();
        selectSpineCharacterSkeletonAnimations[SaveData.Instance.SelectCharacterIndex].AnimationState.SetAnimation(0, "stand", true);
        selectSpineCharacterSkeletonAnimations[SaveData.Instance.SelectCharacterIndex].Skeleton.SetToSetupPose();

        AudioManager.Instance.PlaySE(SE.OK);

        ViewManager.Instance.SetMaskPanel(true);
        yield return new WaitForSeconds(0.1f);    //関数での遷移処理があるため少しウエイトを挟む

        // Clearing the flags here means UpdateScoreNewIcon hides the icons the next time
        // Initialize runs, until a flag is set to 1 again.
        SetScoreNewFlagDisable();
        SaveData.Instance.ExecSaveData();

        // GameManager.StartGame gets the view name before ViewManager.Goto switches to that view.
        GameManager.Instance.StartGame(view);
        ViewManager.Instance.Goto(view);
    }

    public void OnClickMainBanner()
    {
        Application.OpenURL("market://details?id=com.example.app");
    }

    public void OnClickSpecialBanner()
    {
        Application.OpenURL(campaignUrl);
    }

    /// <summary>
    /// Puts the current character back on "stand" and stops any win timer before opening the panel,
    /// then hides spineRoot while the panel is up; CloseCharacterSelectPanelCallback shows it
    /// again.
    /// </summary>
    public void OnClickSelectButton()
    {
        selectSpineCharacterSkeletonAnimations[SaveData.Instance.SelectCharacterIndex].ClearState();
        selectSpineCharacterSkeletonAnimations[SaveData.Instance.SelectCharacterIndex].AnimationState.SetAnimation(0, "stand", true);
        selectSpineCharacterSkeletonAnimations[SaveData.Instance.SelectCharacterIndex].Skeleton.SetToSetupPose();

        motionCounter = 0f;
        playWinMotion = false;
        selectSpineCharacterSkeletonAnimations[SaveData.Instance.SelectCharacterIndex].ClearState();
        selectSpineCharacterSkeletonAnimations[SaveData.Instance.SelectCharacterIndex].AnimationState.SetAnimation(0, "stand", true);

        DispSelectPanel(true);

        spineRoot.SetActive(false);

        AudioManager.Instance.PlaySE(SE.OK);
    }

    public void OnClickCharaButton(int chara)
    {
        DispSelectPanel(false);

        AudioManager.Instance.PlaySE(SE.OK);
    }

    /// <summary>
    /// Each controller gets its fixed index 0, 1 or 2, which the callbacks use to pick the
    /// highlight image and the game view.
    /// </summary>
    private void SetButtonPressCallback()
    {
        buttonPressController1.Initialize(0, OnButtonPressCallback, OnButtonReleaseCallback, OnButtonExitCallback);
        buttonPressController2.Initialize(1, OnButtonPressCallback, OnButtonReleaseCallback, OnButtonExitCallback);
        buttonPressController3.Initialize(2, OnButtonPressCallback, OnButtonReleaseCallback, OnButtonExitCallback);
    }

    private void UpdateHiScoreText()
    {
        // While a score still equals its initial value, every digit image of that game gets the
        // "UI_NumberFont_UB_0" sprite instead of digits.
        if (SaveData.Instance.HiScoreGame1 == SaveData.InitGame1HiScore)
        {
            for(int i = 0; i < baseScoreNumberImages1.Length; i++)
            {
                SpriteManager.Instance.SetNumberImage(baseScoreNumberImages1[i], "UI_NumberFont_UB_0");
            }
        }
        else
        {
            // Splits the score into decimal digits by division and modulo, so only the last four
            // appear: 1234 gives one 4, ten 3, hundred 2, thousand 1, and 12345 shows as 2345.
            int one = SaveData.Instance.HiScoreGame1 % 10;
            int ten = (SaveData.Instance.HiScoreGame1 / 10) % 10;
            int hundred = (SaveData.Instance.HiScoreGame1 / 100) % 10;
            int thousand = (SaveData.Instance.HiScoreGame1 / 1000) % 10;

            SpriteManager.Instance.SetNumberImage(baseScoreNumberImages1[0], "UI_NumberFont_" + one);
            SpriteManager.Instance.SetNumberImage(baseScoreNumberImages1[1], "UI_NumberFont_" + ten);
            SpriteManager.Instance.SetNumberImage(baseScoreNumberImages1[2], "UI_NumberFont_" + hundred);
            SpriteManager.Instance.SetNumberImage(baseScoreNumberImages1[3], "UI_NumberFont_" + thousand);
        }

        if (SaveData.Instance.HiScoreGame2 == SaveData.InitGame2HiScore)
        {
            for (int i = 0; i < baseScoreNumberImages2.Length; i++)
            {
                SpriteManager.Instance.SetNumberImage(baseScoreNumberImages2[i], "UI_NumberFont_UB_0");
            }
        }
        else
        {
            int hiScore = SaveData.Instance.HiScoreGame2;

            // unitCount is the quotient by 100000000, lowered by one when above zero: 150000000
            // gives 0, 250000000 gives 1, 350000000 gives 2 and 450000000 gives 3.
            int unitCount = hiScore / 100000000;
            int one = hiScore % 10;
            int ten = (hiScore / 10) % 10;
            int hundred = (hiScore / 100) % 10;
            int thousand = (hiScore / 1000) % 10;
            int tenThousand = (hiScore / 10000) % 10;
            unitCount -= unitCount > 0 ? 1 : 0;

            // Only the five lowest digits are placed, ones in image 3 up to ten-thousands in image
            // 7; e.g. 12345 puts 5, 4, 3, 2, 1 into images 3 to 7.
            SpriteManager.Instance.SetNumberImage(baseScoreNumberImages2[3], "UI_NumberFont_" + one);
            SpriteManager.Instance.SetNumberImage(baseScoreNumberImages2[4], "UI_NumberFont_" + ten);
            SpriteManager.Instance.SetNumberImage(baseScoreNumberImages2[5], "UI_NumberFont_" + hundred);
            SpriteManager.Instance.SetNumberImage(baseScoreNumberImages2[6], "UI_NumberFont_" + thousand);
            SpriteManager.Instance.SetNumberImage(baseScoreNumberImages2[7], "UI_NumberFont_" + tenThousand);

            // Image 0 gets "UI_NumberFont_12" when unitCount is 0 and "UI_NumberFont_11"
            // otherwise.
            if (unitCount < 1)
            {
                SpriteManager.Instance.SetNumberImage(baseScoreNumberImages2[0], "UI_NumberFont_12");
            }
            else
            {
                SpriteManager.Instance.SetNumberImage(baseScoreNumberImages2[0], "UI_NumberFont_11");
            }

            // Image 1 is shown only when unitCount is 2 or more, which takes a score of at least
            // 300000000.
            if (unitCount < 2)
            {
                baseScoreNumberImages2[1].enabled = false;
            }
            else
            {
                baseScoreNumberImages2[1].enabled = true;
                SpriteManager.Instance.SetNumberImage(baseScoreNumberImages2[1], "UI_NumberFont_14");
            }

            // Images 2 and 7 are enabled only when unitCount is exactly 3, meaning a score from
            // 400000000 to 499999999, and are disabled for every other score.
            if (unitCount == 3)
            {
                SpriteManager.Instance.SetNumberImage(baseScoreNumberImages2[2], "UI_NumberFont_13");
            }
            baseScoreNumberImages2[2].enabled = unitCount == 3;
            baseScoreNumberImages2[7].enabled = unitCount == 3;
        }

        if (SaveData.Instance.HiScoreGame3 == SaveData.InitGame3HiScore)
        {
            for (int i = 0; i < baseScoreNumberImages3.Length; i++)
            {
                SpriteManager.Instance.SetNumberImage(baseScoreNumberImages3[i], "UI_NumberFont_UB_0");
            }
        }
        else
        {
            // Same four-digit split as game 1, with ones at image 0.
            int one = SaveData.Instance.HiScoreGame3 % 10;
            int ten = (SaveData.Instance.HiScoreGame3 / 10) % 10;
            int hundred = (SaveData.Instance.HiScoreGame3 / 100) % 10;
            int thousand = (SaveData.Instance.HiScoreGame3 / 1000) % 10;

            SpriteManager.Instance.SetNumberImage(baseScoreNumberImages3[0], "UI_NumberFont_" + one);
            SpriteManager.Instance.SetNumberImage(baseScoreNumberImages3[1], "UI_NumberFont_" + ten);
            SpriteManager.Instance.SetNumberImage(baseScoreNumberImages3[2], "UI_NumberFont_" + hundred);
            SpriteManager.Instance.SetNumberImage(baseScoreNumberImages3[3], "UI_NumberFont_" + thousand);
        }
    }

    private void UpdateHiScoreCharacterImage()
    {
        // A best-score character equal to CharaNo.NONE hides that character's frame; any other
        // value picks the sprite at that index.
        if (SaveData.Instance.HiScoreChara1 == (int)CharaNo.NONE)
        {
            bestScoreCharacterObject1.SetActive(false);
        }
        else
        {
            bestScoreCharacterObject1.SetActive(true);
            bestScoreCharacterImage1.sprite = bestScoreCharacterSprites[SaveData.Instance.HiScoreChara1];
        }

        if (SaveData.Instance.HiScoreChara2 == (int)CharaNo.NONE)
        {
            bestScoreCharacterObject2.SetActive(false);
        }
        else
        {
            bestScoreCharacterObject2.SetActive(true);
            bestScoreCharacterImage2.sprite = bestScoreCharacterSprites[SaveData.Instance.HiScoreChara2];
        }

        if (SaveData.Instance.HiScoreChara3 == (int)CharaNo.NONE)
        {
            bestScoreCharacterObject3.SetActive(false);
        }
        else
        {
            bestScoreCharacterObject3.SetActive(true);
            bestScoreCharacterImage3.sprite = bestScoreCharacterSprites[SaveData.Instance.HiScoreChara3];
        }
    }

    private void UpdateSelectCharacterImage()
    {
        // Hides every character and then shows only the selected one, so exactly one stays active;
        // SelectCharacterIndex must be within the array.
        for (int i = 0; i < selectSpineCharacterObjects.Length; i++)
        {
            selectSpineCharacterObjects[i].SetActive(false);
        }

        selectSpineCharacterObjects[SaveData.Instance.SelectCharacterIndex].SetActive(true);
    }

    private void UpdateScoreNewIcon()
    {
        // A flag of 1 shows the icon; any other value hides it.
        if (SaveData.Instance.HiScoreNew1 == 1)
        {
            bestScoreNewIconObjects[0].SetActive(true);
        }
        else
        {
            bestScoreNewIconObjects[0].SetActive(false);
        }

        if (SaveData.Instance.HiScoreNew2 == 1)
        {
            bestScoreNewIconObjects[1].SetActive(true);
        }
        else
        {
            bestScoreNewIconObjects[1].SetActive(false);
        }

        if (SaveData.Instance.HiScoreNew3 == 1)
        {
            bestScoreNewIconObjects[2].SetActive(true);
        }
        else
        {
            bestScoreNewIconObjects[2].SetActive(false);
        }
    }

    private void SetScoreNewFlagDisable()
    {
        SaveData.Instance.HiScoreNew1 = 0;
        SaveData.Instance.HiScoreNew2 = 0;
        SaveData.Instance.HiScoreNew3 = 0;

        SaveData.Instance.ExecSaveData();
    }

    private void UpdateCampaignImageState()
    {
        // Both images are hidden first, so only INITIAL and OPENING show one of them and the other
        // phases leave both hidden.
        campaignButtonObject.SetActive(false);
        campaignEndImageObject.SetActive(false);
        if (GameManager.Instance.GetGamePhase() == GameManager.CampaignPhase.NONE)
        {
            //通常時
        }
        else if (GameManager.Instance.GetGamePhase() == GameManager.CampaignPhase.INITIAL)
        {
            //キャンペーン中にアプリを開いた時
            campaignButtonObject.SetActive(true);
        }
        else if (GameManager.Instance.GetGamePhase() == GameManager.CampaignPhase.OPENING)
        {
            //キャンペーン終了のダイアログ表示前にアプリを開いた時
            campaignEndImageObject.SetActive(true);
        }
        else if (GameManager.Instance.GetGamePhase() == GameManager.CampaignPhase.FINISHED)
        {
            //キャンペーン終了下からアプリを開いた時
        }
        else if (GameManager.Instance.GetGamePhase() == GameManager.CampaignPhase.EXPIRED)
        {
            //有効期限オーバーからアプリを開いた時
        }
    }

    private void OnButtonPressCallback(int index)
    {
        // Hides every highlight and then lights the pressed button's, so at most one is lit.
        for(int i = 0; i < buttonActiveImageObjects.Length; i++)
        {
            buttonActiveImageObjects[i].SetActive(false);
        }

        buttonActiveImageObjects[index].SetActive(true);
    }

    private void OnButtonReleaseCallback(int index)
    {
        // Passes null for every callback, replacing the ones from SetButtonPressCallback, before
        // the game coroutine starts; they are only wired again when Initialize runs.
        buttonPressController1.Initialize(0, null, null, null);
        buttonPressController2.Initialize(1, null, null, null);
        buttonPressController3.Initialize(2, null, null, null);

        // Index 0, 1 or 2 selects the game view; any other value starts nothing.
        if (index == 0)
        {
            StartCoroutine(StartGame(GameManager.GameViewName1));
        }
        else if (index == 1)
        {
            StartCoroutine(StartGame(GameManager.GameViewName2));
        }
        else if (index == 2)
        {
            StartCoroutine(StartGame(GameManager.GameViewName3));
        }
    }

    /// <summary>
    /// Also run from Initialize so the screen starts with no highlight.
    /// </summary>
    private void OnButtonExitCallback()
    {
        for (int i = 0; i < buttonActiveImageObjects.Length; i++)
        {
            buttonActiveImageObjects[i].SetActive(false);
        }
    }

    public void OnClickMenuTOBButton()
    {
        PopWindowManager.Instance.OpenTOBDialog(null);
    }

    public void OnClickQAndAButton()
    {
        Application.OpenURL(qAndAUrl);
    }

    public void OnClickSpineCharacterButton()
    {
        // Starts the current character's "win" animation looping from its setup pose and arms the
        // timer; UpdateView returns it to "stand" after spineWinMotinTime seconds, and another tap
        // restarts the count from zero.
        buttonHandler.OnClick00();

        selectSpineCharacterSkeletonAnimations[SaveData.Instance.SelectCharacterIndex].ClearState();
        selectSpineCharacterSkeletonAnimations[SaveData.Instance.SelectCharacterIndex].AnimationState.SetAnimation(0, "win", true);
        selectSpineCharacterSkeletonAnimations[SaveData.Instance.SelectCharacterIndex].Skeleton.SetToSetupPose();

        motionCounter = 0f;
        playWinMotion = true;
    }
    #endregion
}
