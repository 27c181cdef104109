/*
 * Shows the result screen for whichever of three games GameManager reports, switching between a
 * clear layout and a failed layout. StartView plays a BGM chosen by the clear flag, sets the
 * campaign and tweet buttons from the game phase, asks SaveData whether the score is a new record
 * for the selected character, draws digits and the character animation, and then saves. Scores are
 * split into decimal digits that become sprite names for SpriteManager; the second game's score
 * also carries a unit count in its hundred-millions place. The tweet button formats the same score
 * as text, opens a share URL and sets an unlock flag, showing that unlock's dialog only once.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultView : ViewBase
{
    /// <summary>
    /// Arrays indexed 0 to 2 follow the three game names in order; characterNameBgImageObjects,
    /// characterSpineObjects and SkeletonAnimations need at least CharaNo.MAX entries.
    /// </summary>
    [SerializeField]
    private GameObject[] gameNameBackgroundObjects;

    [SerializeField]
    private GameObject[] fireUpObjects;

    [SerializeField]
    private GameObject newRecordImageObject;

    [SerializeField]
    private GameObject[] characterNameBgImageObjects;

    [SerializeField]
    private GameObject[] characterSpineObjects;

    [SerializeField]
    private Spine.Unity.SkeletonAnimation[] SkeletonAnimations;

    [SerializeField]
    private GameObject scoreSecObject;

    [SerializeField]
    private GameObject clearTimeLabelImageObject;

    [SerializeField]
    private GameObject scoreDistanceObjectRoot;

    [SerializeField]
    private GameObject clearDistanceLabelImageObject;

    /// <summary>
    /// clearSecImages holds four digit images, ones digit first; clearDistanceImages holds four
    /// digits plus two unit slots at 4 and 5, and clearDistanceImages2 holds five digits.
    /// </summary>
    [SerializeField]
    private Image[] clearSecImages;

    [SerializeField]
    private Image[] clearDistanceImages;

    [SerializeField]
    private Image[] clearDistanceImages2;

    [SerializeField]
    private GameObject[] clearDistance;

    [SerializeField]
    private GameObject clearContainerRoot;

    [SerializeField]
    private GameObject failedContainerRoot;

    [SerializeField]
    private GameObject campaignImageObject;

    [SerializeField]
    private GameObject tweetButtonObject;

    /// <summary>
    /// Initialize, GrabObjects and UpdateView only defer to ViewBase; all result work happens in
    /// StartView.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
    }

    public override void GrabObjects()
    {
        base.GrabObjects();
    }

    public override void StartView()
    {
        base.StartView();

        // BGM再生
        SingletonBehaviourBase<AudioManager>.Instance.PlayBGM(SingletonBehaviourBase<GameManager>.Instance.GetClearFlag() ? BGM.RESULT_GOOD : BGM.RESULT_FAIL);
        // Campaign state is set before drawing, and ExecSaveData runs last, after CheckNewRecord
        // has passed the score to SaveData.
        UpdateCampaignImageState();

        // リザルトの描画
        UpdateResultDisplay(SingletonBehaviourBase<GameManager>.Instance.GetGame(), 
                            SingletonBehaviourBase<SaveData>.Instance.SelectCharacterIndex,
                            CheckNewRecord(),
                            SingletonBehaviourBase<GameManager>.Instance.GetClearFlag());

        // 実績解除状態を保存
        SingletonBehaviourBase<SaveData>.Instance.ExecSaveData();
    }

    public override void UpdateView()
    {
        base.UpdateView();
    }

    bool CheckNewRecord()
    {
        // Returns false for a game name that matches none of the three; otherwise the result is
        // whatever SaveData reports for the score and the selected character cast to CharaNo.
        bool isNewRecord = false;

        int score = 0;
        string gameName = SingletonBehaviourBase<GameManager>.Instance.GetGame();
        if (gameName == GameManager.GameViewName1)
        {
            score = SingletonBehaviourBase<GameManager>.Instance.GetGame1Score();
            isNewRecord = SingletonBehaviourBase<SaveData>.Instance.IsNewRecordGame1(score, (CharaNo)SingletonBehaviourBase<SaveData>.Instance.SelectCharacterIndex);
        }
        else if (gameName == GameManager.GameViewName2)
        {
            score = SingletonBehaviourBase<GameManager>.Instance.GetGame2Score();
            isNewRecord = SingletonBehaviourBase<SaveData>.Instance.IsNewRecordGame2(score, (CharaNo)SingletonBehaviourBase<SaveData>.Instance.SelectCharacterIndex);
        }
        else if (gameName == GameManager.GameViewName3)
        {
            score = SingletonBehaviourBase<GameManager>.Instance.GetGame3Score();
            isNewRecord = SingletonBehaviourBase<SaveData>.Instance.IsNewRecordGame3(score, (CharaNo)SingletonBehaviourBase<SaveData>.Instance.SelectCharacterIndex);
        }
        return isNewRecord;
    }

    void UpdateResultDisplay(string gameViewName,int characterType, bool isNewRecord,bool isClear)
    {
        // クリア時の表示
        if (isClear)
        {
            clearContainerRoot.SetActive(true);
            failedContainerRoot.SetActive(false);
            newRecordImageObject.SetActive(isNewRecord);
            // Only the clear layout fills in digits, chosen by game name; the second game also
            // switches between two distance layouts.
            if (gameViewName == GameManager.GameViewName1)
            {
                int score = SingletonBehaviourBase<GameManager>.Instance.GetGame1Score();

                // Splits the score into its last four decimal digits, ones first: 1234 gives first
                // 4, second 3, third 2, fourth 1, and higher digits are dropped, so 12345 shows as
                // 2345.
                int first = score % 10;
                int second = (score / 10) % 10;
                int third = (score / 100) % 10;
                int fourth = (score / 1000) % 10;

                // Each digit d becomes the sprite name UI_NumberFont2_d, with clearSecImages[0]
                // taking the ones digit.
                SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(clearSecImages[0], "UI_NumberFont2_" + first);
                SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(clearSecImages[1], "UI_NumberFont2_" + second);
                SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(clearSecImages[2], "UI_NumberFont2_" + third);
                SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(clearSecImages[3], "UI_NumberFont2_" + fourth);
            }
            else if (gameViewName == GameManager.GameViewName2)
            {
                int score = SingletonBehaviourBase<GameManager>.Instance.GetGame2Score();

                // Same digit split as the first game plus a fifth, ten-thousands digit used only
                // by the five-digit layout.
                int first = score % 10;
                int second = (score / 10) % 10;
                int third = (score / 100) % 10;
                int fourth = (score / 1000) % 10;
                int fifth = (score / 10000) % 10;
                // unitCount is the hundred-millions part of the score minus one when positive, so
                // raw 0 and raw 1 both give 0: 1234 and 100001234 give 0, 200001234 gives 1, and
                // 400051234 gives 3.
                int unitCount = score / 100000000;
                unitCount -= unitCount > 0 ? 1 : 0;

                // Below 3 the four-digit layout with unit slots is used; at 3 or more the
                // five-digit layout in clearDistance[1] is shown instead.
                clearDistance[0].SetActive(unitCount < 3);
                clearDistance[1].SetActive(unitCount >= 3);
                if (unitCount < 3)
                {
                    SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(clearDistanceImages[0], "UI_NumberFont2_" + first);
                    SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(clearDistanceImages[1], "UI_NumberFont2_" + second);
                    SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(clearDistanceImages[2], "UI_NumberFont2_" + third);
                    SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(clearDistanceImages[3], "UI_NumberFont2_" + fourth);
                    // Unit slots by unitCount: 0 hides slot 5 and puts sprite 12 in slot 4, 1
                    // hides slot 5 and puts sprite 11 in slot 4, and 2 shows slot 5 with sprite 11
                    // and puts sprite 14 in slot 4.
                    if (unitCount == 0)
                    {
                        clearDistanceImages[5].enabled = false;
                        SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(clearDistanceImages[4], "UI_NumberFont2_" + 12);
                    }
                    if (unitCount == 1)
                    {
                        clearDistanceImages[5].enabled = false;
                        SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(clearDistanceImages[4], "UI_NumberFont2_" + 11);
                    }
                    if (unitCount >= 2)
                    {
                        int unitSpriteNo = unitCount == 2 ? 14 : 13;
                        clearDistanceImages[5].enabled = true;
                        SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(clearDistanceImages[5], "UI_NumberFont2_" + 11);
                        SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(clearDistanceImages[4], "UI_NumberFont2_" + unitSpriteNo);
                    }
                }
                else
                {
                    // fifth is the ten-thousands digit: for 400051234 the images read 4, 3, 2, 1
                    // and then 5 in slot 4.
                    SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(clearDistanceImages2[0], "UI_NumberFont2_" + first);
                    SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(clearDistanceImages2[1], "UI_NumberFont2_" + second);
                    SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(clearDistanceImages2[2], "UI_NumberFont2_" + third);
                    SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(clearDistanceImages2[3], "UI_NumberFont2_" + fourth);
                    SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(clearDistanceImages2[4], "UI_NumberFont2_" + fifth);
                }

            }
            else if (gameViewName == GameManager.GameViewName3)
            {
                int score = SingletonBehaviourBase<GameManager>.Instance.GetGame3Score();

                int first = score % 10;
                int second = (score / 10) % 10;
                int third = (score / 100) % 10;
                int fourth = (score / 1000) % 10;

                SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(clearSecImages[0], "UI_NumberFont2_" + first);
                SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(clearSecImages[1], "UI_NumberFont2_" + second);
                SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(clearSecImages[2], "UI_NumberFont2_" + third);
                SingletonBehaviourBase<SpriteManager>.Instance.SetNumberImage(clearSecImages[3], "UI_NumberFont2_" + fourth);
            }

            // Only the selected character's name background and Spine object are shown, with the
            // win animation set; every other index up to CharaNo.MAX is hidden.
            for (int i = 0; i < (int)CharaNo.MAX; i++)
            {
                if (characterType == i)
                {
                    characterNameBgImageObjects[i].SetActive(true);
                    characterSpineObjects[i].SetActive(true);
                    SkeletonAnimations[i].AnimationName = "win";
                }
                else
                {
                    characterNameBgImageObjects[i].SetActive(false);
                    characterSpineObjects[i].SetActive(false);
                }
            }
        }
        else
        {
            clearContainerRoot.SetActive(false);
            failedContainerRoot.SetActive(true);
            
            // The failed layout shows the selected character with the lose animation and leaves
            // the name backgrounds and the new record image in their last state.
            for (int i = 0; i < (int)CharaNo.MAX; i++)
            {
                if (characterType == i)
                {
                    characterSpineObjects[i].SetActive(true);
                    SkeletonAnimations[i].AnimationName = "lose";
                }
                else
                {
                    characterSpineObjects[i].SetActive(false);
                }
            }
        }

        // All three game backgrounds are cleared first so only the matching one is lit; an
        // unmatched name leaves all three off and the score and label objects unchanged.
        gameNameBackgroundObjects[0].SetActive(false);
        gameNameBackgroundObjects[1].SetActive(false);
        gameNameBackgroundObjects[2].SetActive(false);

        // The first and third games share the time layout, and the second uses the distance
        // layout.
        if (gameViewName == GameManager.GameViewName1)
        {
            gameNameBackgroundObjects[0].SetActive(true);
            scoreSecObject.SetActive(true);
            clearTimeLabelImageObject.SetActive(true);
            scoreDistanceObjectRoot.SetActive(false);
            clearDistanceLabelImageObject.SetActive(false);
        }
        else if (gameViewName == GameManager.GameViewName2)
        {
            gameNameBackgroundObjects[1].SetActive(true);
            scoreSecObject.SetActive(false);
            clearTimeLabelImageObject.SetActive(false);
            scoreDistanceObjectRoot.SetActive(true);
            clearDistanceLabelImageObject.SetActive(true);
        }
        else if (gameViewName == GameManager.GameViewName3)
        {
            gameNameBackgroundObjects[2].SetActive(true);
            scoreSecObject.SetActive(true);
            clearTimeLabelImageObject.SetActive(true);
            scoreDistanceObjectRoot.SetActive(false);
            clearDistanceLabelImageObject.SetActive(false);
        }

        fireUpObjects[0].SetActive(gameViewName == GameManager.GameViewName1);
        fireUpObjects[1].SetActive(gameViewName == GameManager.GameViewName2);
        fireUpObjects[2].SetActive(gameViewName == GameManager.GameViewName3);

    }

    void UpdateCampaignImageState()
    {
        // Both objects start hidden: phase 1 shows the campaign image and tweet button, phases 2
        // and 3 show only the tweet button, and phases 0, 4 or any other value show neither.
        campaignImageObject.SetActive(false);
        tweetButtonObject.SetActive(false);
        if (SingletonBehaviourBase<GameManager>.Instance.GetGamePhase() == 0)
        {

        }
        else if (SingletonBehaviourBase<GameManager>.Instance.GetGamePhase() == 1)
        {
            campaignImageObject.SetActive(true);
            tweetButtonObject.SetActive(true);
        }
        else if (SingletonBehaviourBase<GameManager>.Instance.GetGamePhase() == 2)
        {
            tweetButtonObject.SetActive(true);
        }
        else if (SingletonBehaviourBase<GameManager>.Instance.GetGamePhase() == 3)
        {
            tweetButtonObject.SetActive(true);
        }
        else if (SingletonBehaviourBase<GameManager>.Instance.GetGamePhase() == 4)
        {

        }
    }

    public void OnClickReturnButton()
    {
        SingletonBehaviourBase<AudioManager>.Instance.PlaySE(SE.OK);

        // ホーム画面へ
        SingletonBehaviourBase<ViewManager>.Instance.Goto("HomeView");
    }

    public void OnClickRetryButton()
    {
        SingletonBehaviourBase<AudioManager>.Instance.PlaySE(SE.OK);

        // リトライ処理
        SingletonBehaviourBase<GameManager>.Instance.RetryGame();
    }

    public void OnClickTweetButton()
    {
        SingletonBehaviourBase<AudioManager>.Instance.PlaySE(SE.OK);

        // The check dialog's callback sets and saves AlreadyReadTwitterCheck before tweeting, so
        // later presses go straight to Tweet.
        if (!SingletonBehaviourBase<SaveData>.Instance.AlreadyReadTwitterCheck)
        {
            SingletonBehaviourBase<PopWindowManager>.Instance.OpenTwitterCheckDialog(
                () =>
                {
                    SingletonBehaviourBase<SaveData>.Instance.AlreadyReadTwitterCheck = true;
                    SingletonBehaviourBase<SaveData>.Instance.ExecSaveData();
                    Tweet();
                });
        }
        else
        {
            Tweet();
        }
    }

    void Tweet()
    {
        string gameViewName = SingletonBehaviourBase<GameManager>.Instance.GetGame();

        // These defaults remain if the game name matches none of the three, so the URL stays empty
        // and the DefaultUnlock type is used.
        CharacterUnlockManager.UnlockType unlockType = CharacterUnlockManager.UnlockType.DefaultUnlock;
        string url = string.Empty;

        if (gameViewName == GameManager.GameViewName1)
        {
            // The time score is read as hundredths of a second: 1234 becomes 12.34 with two
            // decimals and the 秒 suffix.
            string score = string.Format("{0}秒", (SingletonBehaviourBase<GameManager>.Instance.GetGame1Score() / 100.0f).ToString("F2"));

            unlockType = CharacterUnlockManager.UnlockType.Game1ScoreShare;
            url = SingletonBehaviourBase<StringManager>.Instance.GetGame1TweetString(score,
                SingletonBehaviourBase<GameManager>.Instance.GetClearFlag(),
                SingletonBehaviourBase<GameManager>.Instance.GetGamePhase(),
                SingletonBehaviourBase<GameManager>.Instance.GetGameServerType());
        }
        else if (gameViewName == GameManager.GameViewName2)
        {
            int score = SingletonBehaviourBase<GameManager>.Instance.GetGame2Score();

            int first = score % 10;
            int second = (score / 10) % 10;
            int third = (score / 100) % 10;
            int fourth = (score / 1000) % 10;
            int fifth = (score / 10000) % 10;
            int unitCount = score / 100000000;
            unitCount -= unitCount > 0 ? 1 : 0;

            string dis = string.Empty;
            if (unitCount < 3)
            {
                // Joining the four digits and parsing drops leading zeros, so digits 0, 0, 4, 2
                // give 42. With unitCount 0, 1 or 2 the text gets the m, km or 万km suffix, so
                // 200001234 gives 1234km.
                int meter = int.Parse(string.Format("{0}{1}{2}{3}", fourth.ToString(), third.ToString(), second.ToString(), first.ToString()));
                if (unitCount == 0)
                {
                    dis = string.Format("{0}m", meter.ToString());
                }
                else if (unitCount == 1)
                {
                    dis = string.Format("{0}km", meter.ToString());
                }
                else if (unitCount == 2)
                {
                    dis = string.Format("{0}万km", meter.ToString());
                }
            }
            else
            {
                int meter = int.Parse(string.Format("{0}{1}{2}{3}", fourth.ToString(), third.ToString(), second.ToString(), first.ToString()));
                // At unitCount 3 or more the ten-thousands digit is written before 億 and the four
                // low digits before 万km: 400051234 gives 5億1234万km.
                dis = string.Format("{0}億{1}万km", fifth.ToString(), meter.ToString());
            }

            unlockType = CharacterUnlockManager.UnlockType.Game2ScoreShare;
            url = SingletonBehaviourBase<StringManager>.Instance.GetGame2TweetString(dis,
                SingletonBehaviourBase<GameManager>.Instance.GetClearFlag(),
                SingletonBehaviourBase<GameManager>.Instance.GetGamePhase(),
                SingletonBehaviourBase<GameManager>.Instance.GetGameServerType());
        }
        else if (gameViewName == GameManager.GameViewName3)
        {
            string score = string.Format("{0}秒", (SingletonBehaviourBase<GameManager>.Instance.GetGame3Score() / 100.0f).ToString("F2"));

            unlockType = CharacterUnlockManager.UnlockType.Game3ScoreShare;
            url = SingletonBehaviourBase<StringManager>.Instance.GetGame3TweetString(score,
                SingletonBehaviourBase<GameManager>.Instance.GetClearFlag(),
                SingletonBehaviourBase<GameManager>.Instance.GetGamePhase(),
                SingletonBehaviourBase<GameManager>.Instance.GetGameServerType());
        }

        Application.OpenURL(url);

        // The unlock flag is set on every tweet; the dialog appears only while the shown flag for
        // that type is still 0, and that flag is saved before the dialog opens.
        SingletonBehaviourBase<CharacterUnlockManager>.Instance.SetUnlockFlag(unlockType);

        if (SingletonBehaviourBase<SaveData>.Instance.UnlockDialogAlreadyDisplay[(int)unlockType] == 0)
        {
            // フラグを更新、セーブ
            SingletonBehaviourBase<SaveData>.Instance.UnlockDialogAlreadyDisplay[(int)unlockType] = 1;
            SingletonBehaviourBase<SaveData>.Instance.ExecSaveData();

            SingletonBehaviourBase<PopWindowManager>.Instance.OpenCharacterUnlockDialog((int)unlockType, () =>
            {
            });
        }
    }
}
