/*
 * Runs the title screen. On start it settles the game phase, then shows the campaign images and
 * start controls that phase allows, and gates entry to the home screen behind a one-time terms
 * screen. StartView starts CoCheckServerStateAfterUpdate, which after one frame uses a fixed phase
 * of 4, marks the share check as read, clears the self fade-in flag and calls InitializeStartView.
 * CoCheckServerState instead fetches the phase from a server chosen by server type and offers a
 * retry dialog on timeout or other errors. The first start press opens the terms panel while
 * AlreadyReadTob is false, and that panel's start button goes home and saves the flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TitleView : ViewBase
{
    // キャンペーンイメージ表示オブジェクト(前)
    [SerializeField]
    private GameObject campaignBeforeImageObject;

    // キャンペーンイメージ表示オブジェクト(中)
    [SerializeField]
    private GameObject campaignImageObject;

    // キャンペーンイメージ表示オブジェクト(後)
    [SerializeField]
    private GameObject campaignEndImageObject;

    // 注意事項オブジェクト(root)
    [SerializeField]
    private GameObject tobRootObject;

    // 注意事項オブジェクト(1)
    [SerializeField]
    private GameObject tob1Object;

    // ゲーム開始ボタン
    [SerializeField]
    private Button gameStartButton;

    // 注意事項確認トグル
    [SerializeField]
    private Toggle tobToggle;

    // データ引き継ぎ確認トグル
    [SerializeField]
    private Toggle notDataChangeToggle;

    // TAP TO PLAYイメージオブジェクト
    [SerializeField]
    private GameObject tapToStartImageObject;

    // キャンペーン前ラベルオブジェクト
    [SerializeField]
    private GameObject beforeLabelImageObject;

    // スタートボタンオブジェクト
    [SerializeField]
    private GameObject startButtonObject;

    // キャンペーンページのURL
    private const string campaignUrl = "http://www.campaign-site.example/";

    public override void Initialize()
    {
        base.Initialize();

        // The self fade-in flag is set here and cleared only once a phase has been applied, just
        // before InitializeStartView.
        SingletonBehaviourBase<ViewManager>.Instance.SetSelfFadeInStartFlag(true);
    }

    public override void GrabObjects()
    {
        base.GrabObjects();
    }

    public override void StartView()
    {
        base.StartView();

        CheckServerState();
    }

    void CheckServerState()
    {
        StartCoroutine(CoCheckServerStateAfterUpdate());
    }

    // サーバ・ステージ確認
    public IEnumerator CoCheckServerState()
    {
        // サーバ宛URL
        string url = string.Empty;
        // Server type picks the endpoint; a type outside the three leaves the URL empty.
        if (SingletonBehaviourBase<GameManager>.Instance.GetGameServerType() == GameManager.ServerType.Development)
        {
            url = "https://local.phase-server.example/api/phase?debug=1";
        }
        else if (SingletonBehaviourBase<GameManager>.Instance.GetGameServerType() == GameManager.ServerType.Staging)
        {
            url = "https://staging.phase-server.example/api/phase";
        }
        else if (SingletonBehaviourBase<GameManager>.Instance.GetGameServerType() == GameManager.ServerType.Product)
        {
            url = "https://phase-server.example/api/phase";
        }

        yield return StartCoroutine(SingletonBehaviourBase<URLNetworkManager>.Instance.GetParameterFromUrl(url, (param, resultCode) =>
        {
            Debug.Log(param);
            Debug.Log(resultCode);

            // Timeout and other errors open a retry dialog whose callback calls CheckServerState,
            // which starts CoCheckServerStateAfterUpdate rather than this coroutine.
            if (resultCode == URLNetworkManager.ResultCode.ErrorTimeout || resultCode == URLNetworkManager.ResultCode.ErrorOther)
            {
                SingletonBehaviourBase<PopWindowManager>.Instance.OpenNetworkRetryDialog(() => 
                {
                    CheckServerState();
                });
            }
            else
            {
                GetPhase.PhaseData serverResponseParam = JsonUtility.FromJson<GetPhase.PhaseData>(param);
                // Phase 2 or higher marks the share check as already read, so the share buttons on
                // the result and select screens skip the check dialog.
                if (serverResponseParam.phase >= 2)
                {
                    // ツイッター確認の必要は無い
                    SingletonBehaviourBase<SaveData>.Instance.AlreadyReadTwitterCheck = true;
                    SingletonBehaviourBase<SaveData>.Instance.ExecSaveData();
                }
                // Phase 4 opens the update dialog and stops there: the phase is not stored, the
                // view is not initialized and the self fade-in flag stays set.
                if (serverResponseParam.phase == 4)
                {
                    SingletonBehaviourBase<PopWindowManager>.Instance.OpenApplicationUpdateDialog();
                }
                else
                {
                    SingletonBehaviourBase<ViewManager>.Instance.SetSelfFadeInStartFlag(false);
                    SingletonBehaviourBase<GameManager>.Instance.SetGamePhase(serverResponseParam.phase);
                    InitializeStartView();
                }
            }
        }));
    }

    public IEnumerator CoCheckServerStateAfterUpdate()
    {
        // Waits one frame before applying the phase. With phase fixed at 4, the share check is
        // always marked read and the title shows the phase-4 controls.
        yield return null;
        int phase = 4;

        if (phase >= 2)
        {
            // ツイッター確認の必要は無い
            SingletonBehaviourBase<SaveData>.Instance.AlreadyReadTwitterCheck = true;
            SingletonBehaviourBase<SaveData>.Instance.ExecSaveData();
        }

        SingletonBehaviourBase<GameManager>.Instance.SetGamePhase(phase);
        SingletonBehaviourBase<ViewManager>.Instance.SetSelfFadeInStartFlag(false);
        InitializeStartView();
    }

    void InitializeStartView()
    {
        // BGM再生
        SingletonBehaviourBase<AudioManager>.Instance.PlayBGM(BGM.TITLE);
        UpdateCampaignImageState();
        // The game start button starts disabled and the terms panels hidden;
        // UpdateGameStartButtonState enables the button once both toggles are on.
        gameStartButton.interactable = false;
        tobRootObject.SetActive(false);
        tob1Object.SetActive(false);
        SingletonBehaviourBase<SystemManager>.Instance.DispPanelCamera(true);
    }

    public override void UpdateView()
    {
        base.UpdateView();
    }

    public void OnClickStartButton()
    {
        SingletonBehaviourBase<AudioManager>.Instance.PlaySE(SE.OK);

        // AlreadyReadTob decides between opening the terms panel and going straight to HomeView.
        if (!SingletonBehaviourBase<SaveData>.Instance.AlreadyReadTob)
        {
            tobRootObject.SetActive(true);
            tob1Object.SetActive(true);
        }
        else
        {
            SingletonBehaviourBase<ViewManager>.Instance.Goto("HomeView");
        }
    }

    public void OnClickTob1StartButton()
    {
        SingletonBehaviourBase<AudioManager>.Instance.PlaySE(SE.OK);

        // Setting and saving AlreadyReadTob makes later start presses skip the terms panel.
        SingletonBehaviourBase<ViewManager>.Instance.Goto("HomeView");

        tobRootObject.SetActive(false);
        SingletonBehaviourBase<SaveData>.Instance.AlreadyReadTob = true;
        SingletonBehaviourBase<SaveData>.Instance.ExecSaveData();
    }

    public void OnClickTobButton()
    {
        SingletonBehaviourBase<AudioManager>.Instance.PlaySE(SE.OK);

        // tob1Object is hidden while the terms dialog is open and shown again by
        // CallbackTobDialogCloseButton.
        tob1Object.SetActive(false);

        SingletonBehaviourBase<PopWindowManager>.Instance.OpenTOBDialog(CallbackTobDialogCloseButton);
    }

    public void OnClickTob1CloseButton()
    {
        SingletonBehaviourBase<AudioManager>.Instance.PlaySE(SE.OK);

        tobRootObject.SetActive(false);
        tob1Object.SetActive(false);
    }

    public void CallbackTobDialogCloseButton()
    {
        SingletonBehaviourBase<AudioManager>.Instance.PlaySE(SE.OK);

        tob1Object.SetActive(true);
    }

    //　トグル
    public void OnChangeToggle(bool check)
    {
        // The check argument is ignored and both toggles are re-read, so one handler serves both
        // toggles.
        UpdateGameStartButtonState();
    }

    void UpdateGameStartButtonState()
    {
        // The terms toggle and the data toggle must both be on; turning either off disables the
        // button again.
        if (tobToggle.isOn && notDataChangeToggle.isOn)
        {
            gameStartButton.interactable = true;
        }
        else
        {
            gameStartButton.interactable = false;
        }
    }

    //　キャンペーンイメージボタン
    public void OnClickCampaignButton()
    {
        SingletonBehaviourBase<AudioManager>.Instance.PlaySE(SE.OK);

        Application.OpenURL(campaignUrl);
    }

    void UpdateCampaignImageState()
    {
        // タップでさきに進む
        tapToStartImageObject.SetActive(false);

        // キャンペーン前の表示用ラベル
        beforeLabelImageObject.SetActive(false);

        // スタートボタン
        startButtonObject.SetActive(false);

        // Everything starts hidden. Phase 0 shows only the before image and label, with no start
        // button. Phase 1 adds the campaign image and phase 2 the end image to the tap label and
        // start button. Phases 3 and 4 show only the tap label and start button, and other values
        // show nothing.
        campaignBeforeImageObject.SetActive(false);
        campaignImageObject.SetActive(false);
        campaignEndImageObject.SetActive(false);
        if (SingletonBehaviourBase<GameManager>.Instance.GetGamePhase() == 0)
        {
            campaignBeforeImageObject.SetActive(true);
            beforeLabelImageObject.SetActive(true);
        }
        else if (SingletonBehaviourBase<GameManager>.Instance.GetGamePhase() == 1)
        {
            campaignImageObject.SetActive(true);
            tapToStartImageObject.SetActive(true);
            startButtonObject.SetActive(true);
        }
        else if (SingletonBehaviourBase<GameManager>.Instance.GetGamePhase() == 2)
        {
            campaignEndImageObject.SetActive(true);
            tapToStartImageObject.SetActive(true);
            startButtonObject.SetActive(true);
        }
        else if (SingletonBehaviourBase<GameManager>.Instance.GetGamePhase() == 3)
        {
            tapToStartImageObject.SetActive(true);
            startButtonObject.SetActive(true);
        }
        else if (SingletonBehaviourBase<GameManager>.Instance.GetGamePhase() == 4)
        {
            tapToStartImageObject.SetActive(true);
            startButtonObject.SetActive(true);
        }
    }
}
