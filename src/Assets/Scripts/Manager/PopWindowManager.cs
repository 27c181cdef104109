/*
 * Opens and closes popup windows listed in an inspector array, indexed by the PopWindow enum. A
 * parallel flag array tracks which windows are open, and a second array can save a snapshot of it
 * for later restoring. It also forwards open and close calls to five dialog controllers.
 * CheckOpenChara shows a character unlock dialog for each character not yet shown, one after
 * another, each opened from the previous one's close callback, and then calls a final callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// ポップアップウィンドウの管理クラスです.
/// </summary>
public class PopWindowManager : SingletonBehaviourBase<PopWindowManager>
{
    #region 変数 class member.
    // ポップアップウィンドウ
    [SerializeField]
    private PopWindowBase[] popWindows = null;

    // 開いているかどうか
    private bool[] isOpenedPopWindow = null;

    // 一時的に退避する
    private bool[] backOpenedPopWindow = null;

    /// <summary>
    /// CloseAll calls Initialize when this is false, and Initialize calls CloseAll after setting
    /// it, so the order of these steps prevents endless recursion.
    /// </summary>
    private bool isInitialized = false;

    [SerializeField]
    private CharacterUnlockDialogController characterUnlockDialogController = null;

    [SerializeField]
    private TOBDialogController tobDialogController = null;
    
    [SerializeField]
    private NetworkRetryDialogController networkRetryDialogController = null;

    [SerializeField]
    private ApplicationUpdateDialogController applicationUpdateDialogController = null;
    
    [SerializeField]
    private TwitterCheckDialogController twitterCheckDialogController = null;

    /// <summary>
    /// Called once when the unlock-dialog chain passes the last character; ClearCallBack drops it.
    /// </summary>
    private System.Action finishedCheckCallback = null;

    /// <summary>
    /// The character index currently being checked by the unlock-dialog chain.
    /// </summary>
    private int checkIndex;
    #endregion 変数 class member.


    #region プロパティ property.

    #endregion プロパティ property.


    #region メソッド method.
    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize()
    {
        // Both flag arrays are sized to popWindows, so PopWindow enum values must stay within its
        // length.
        isOpenedPopWindow = new bool[popWindows.Length];
        for (int i = 0; i < isOpenedPopWindow.Length; i++)
        {
            isOpenedPopWindow[i] = false;
        }

        backOpenedPopWindow = new bool[popWindows.Length];
        for (int i = 0; i < backOpenedPopWindow.Length; i++)
        {
            backOpenedPopWindow[i] = false;
        }

        // Set before CloseAll, which would otherwise call Initialize again.
        isInitialized = true;
        CloseAll();

        characterUnlockDialogController.Close(false);

        tobDialogController.Close(false);

        networkRetryDialogController.Close();

        applicationUpdateDialogController.Close();

        twitterCheckDialogController.Close();
    }

    /// <summary>
    ///  全てのポップアップをOFF、背景モザイクもOFFにする
    /// </summary>
    public void CloseAll(bool isBackup = false)
    {
        if (isInitialized == false)
        {
            Initialize();
        }

        // The old snapshot is always cleared first. With isBackup true, the current open state is
        // saved for ReStartPopWindow; with false, ReStartPopWindow will reopen nothing.
        for (int i = 0; i < backOpenedPopWindow.Length; i++)
        {
            backOpenedPopWindow[i] = false;
        }
        
        if (isBackup)
        {
            BackupOpenWindow();
        }

        for (int i = 0; i < popWindows.Length; i++)
        {
            // Windows are deactivated directly, with no exit animation.
            popWindows[i].MyGameObject.SetActive(false);
            isOpenedPopWindow[i] = false;
        }
    }

    /// <summary>
    /// 指定したポップアップを起動する
    /// </summary>
    public PopWindowBase StartPopWindow(PopWindow winId)
    {
        // The enum value is used directly as the array index, so a value beyond popWindows throws.
        int idx = (int)winId;

        popWindows[idx].MyGameObject.SetActive(true);
        popWindows[idx].AniStart();
        isOpenedPopWindow[idx] = true;
        return popWindows[idx];
    }

    /// <summary>
    /// 指定したポップアップを まとめて消すとき用
    /// </summary>
    public PopWindowBase ExitPopWindow(PopWindow winId)
    {
        int idx = (int)winId;

        // The object is not deactivated here; only the exit animation starts, yet the window is
        // marked closed at once.
        popWindows[idx].AniExit();
        isOpenedPopWindow[idx] = false;
        return popWindows[idx];
    }


    /// <summary>
    /// 指定したポップアップが現在開かれているか
    /// </summary>
    public bool IsOpenedPopWindow(PopWindow winId)
    {
        return isOpenedPopWindow[(int)winId];
    }

    /// <summary>
    /// 汎用ウィンドウの情報を退避する
    /// </summary>
    public void BackupOpenWindow()
    {
        for (int i=0; i<popWindows.Length; i++)
        {
           backOpenedPopWindow[i] = isOpenedPopWindow[i];
        }
    }

    /// <summary>
    /// 退避している情報を使用し、汎用ウィンドウを復帰させる
    /// </summary>
    public void ReStartPopWindow()
    {
        for (int i=0; i<backOpenedPopWindow.Length; i++)
        {
            // Restored windows are activated without AniStart, and the snapshot is left as it is.
            if (backOpenedPopWindow[i] == true)
            {
                popWindows[i].MyGameObject.SetActive(true);
                isOpenedPopWindow[i] = true;
            }
        }
    }

    /// <summary>
    /// ウィンドウのアニメーションをスタートする
    /// </summary>
    public void PopWindowTrigger(PopWindow winId, string trig)
    {
        StartCoroutine(TriggerCoroutine(popWindows[(int)winId].animator, trig));
    }

    /// <summary>
    /// サブウィンドウのアニメーションをスタートする
    /// </summary>
    public void PopWindowTrigger2(PopWindow winId, string trig)
    {
        StartCoroutine(TriggerCoroutine(popWindows[(int)winId].animator2, trig));
    }

    /// <summary>
    /// Waits at least one frame and then until the animator is initialized before setting the
    /// trigger; a null animator does nothing.
    /// </summary>
    private IEnumerator TriggerCoroutine(Animator anim, string trig)
    {
        if (anim != null)
        {
            yield return null;
            while(anim.isInitialized == false)
            {
                yield return null;
            }
            anim.SetTrigger(trig);
        }
    }

    /// <summary>
    /// キャラクター解禁ダイアログを開く.
    /// </summary>
    /// <param name="unlockIndex">解禁したキャラクターのIndex</param>
    /// <param name="closeCallback">ダイアログを閉じた時に呼ばれるコールバック</param>
    public void OpenCharacterUnlockDialog(int unlockIndex, System.Action closeCallback)
    {
        characterUnlockDialogController.Open(unlockIndex, closeCallback);
    }

    /// <summary>
    /// キャラクター解禁ダイアログを閉じる.
    /// </summary>
    public void CloseCharacterUnlockDialog()
    {
        characterUnlockDialogController.Close();
    }

    /// <summary>
    /// TroubleOutBreakダイアログを開く.
    /// </summary>
    /// <param name="closeCallback">ダイアログを閉じたコールバック</param>
    public void OpenTOBDialog(System.Action closeCallback)
    {
        tobDialogController.Open(closeCallback);
    }

    /// <summary>
    /// TroubleOutBreakダイアログを閉じる.
    /// </summary>
    public void CloseTOBDialog()
    {
        tobDialogController.Close();
    }

    /// <summary>
    /// 通信失敗ダイアログを開く.
    /// </summary>
    /// <param name="retryCallback">リトライボタンを押した時に呼ばれるコールバック</param>
    public void OpenNetworkRetryDialog(System.Action retryCallback)
    {
        networkRetryDialogController.Open(retryCallback);
    }

    /// <summary>
    /// 通信失敗ダイアログを閉じる.
    /// </summary>
    public void CloseNetworkRetryDialog()
    {
        networkRetryDialogController.Close();
    }
    
    /// <summary>
    /// アプリ更新ダイアログを開く
    /// </summary>
    public void OpenApplicationUpdateDialog()
    {
        this.applicationUpdateDialogController.Open();
    }

    /// <summary>
    /// アプリ更新ダイアログを閉じる
    /// </summary>
    public void CloseApplicationUpdateDialog()
    {
        this.applicationUpdateDialogController.Close();
    }
    
    public void OpenTwitterCheckDialog(System.Action callback)
    {
        this.twitterCheckDialogController.Open(callback);
    }

    public void CloseTwitterCheckDialog()
    {
        this.twitterCheckDialogController.Close();
    }

    /// <summary>
    /// For example, with a CharaNo.MAX of 3, where only index 1 was shown before: dialog 0 opens;
    /// its close callback advances to 1, which is skipped; then dialog 2 opens; closing it reaches
    /// 3 and the final callback runs.
    /// </summary>
    public void CheckOpenChara(System.Action callback)
    {
        checkIndex = 0;
        finishedCheckCallback = callback;
        OpenDialog();
    }

    private void OpenDialog()
    {
        if (!SaveData.Instance.IsCharacterAlreadyDisplay(checkIndex))
        {
            OpenCharacterUnlockDialog(checkIndex, () => NextDialog());

            // ダイアログ表示済みフラグを立てる
            SaveData.Instance.UnlockDialogAlreadyDisplay[checkIndex] = 1;
            SaveData.Instance.ExecSaveData();
        }
        else
        {
            NextDialog();
        }
    }

    private void NextDialog()
    {
        // The index is incremented before the comparison, so the check covers indexes from 0 to
        // CharaNo.MAX minus 1.
        if (++checkIndex >= (int)CharaNo.MAX)
        {
            if (finishedCheckCallback != null)
            {
                finishedCheckCallback();
            }
            return;
        }
        OpenDialog();
    }

    /// <summary>
    /// With the callback cleared, a chain still running ends without notifying anyone.
    /// </summary>
    public void ClearCallBack()
    {
        finishedCheckCallback = null;
    }
    #endregion メソッド method.
}
