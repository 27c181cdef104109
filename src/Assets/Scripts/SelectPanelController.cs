/*
 * Drives a character selection panel where the player picks among unlocked characters, and the
 * pick is written to SaveData only when the decide button is pressed. OpenPanel copies the saved
 * index into currentSelectCharacterIndex and refreshes every slot from SaveData's unlock and new
 * flags. Slot clicks move the highlight and the shared icons. ClosePanel hides the panel, runs the
 * close callback and resets to the saved index, so an unconfirmed pick is dropped. Both closing
 * buttons clear every new flag first, and the golden share button opens a share URL and sets an
 * unlock flag whose dialog is shown only once.
 */
using System;
using UnityEngine;

public class SelectPanelController : MonoBehaviour
{
    /// <summary>
    /// The six character arrays are parallel and indexed by character index; each must be at least
    /// as long as SaveData.EnableChara, and the select image and back icon root arrays are also
    /// indexed by the saved selection.
    /// </summary>
    [SerializeField]
    private GameObject[] characterUnlockRootObjects;

    [SerializeField]
    private GameObject[] characterDeselectImageObjects;

    [SerializeField]
    private GameObject[] characterSelectImageObjects;

    [SerializeField]
    private GameObject[] characterLockImageObjects;

    [SerializeField]
    private GameObject[] characterNewIconObjects;

    [SerializeField]
    private GameObject[] characterSelectBackIconRootObjects;

    [SerializeField]
    private GameObject goldenTwitterButtonObject;

    [SerializeField]
    private GameObject root;

    [SerializeField]
    private GameObject characterSelectIconObject;

    [SerializeField]
    private GameObject characterSelectBackIconObject;

    /// <summary>
    /// Tentative choice shown in the panel; it differs from SaveData.SelectCharacterIndex until
    /// OnClickDecideButton copies it across.
    /// </summary>
    int currentSelectCharacterIndex;

    Action onCloseCallback;

    public void SetCloseCallback(Action cb)
    {
        onCloseCallback = cb;
    }

    void UpdatePanelButtonDisplay()
    {
        // A slot with EnableChara 1 shows its unlocked root, a select or deselect image and the
        // new icon; any other value shows only the lock image and leaves the select images as they
        // were.
        for (int i = 0; i < SingletonBehaviourBase<SaveData>.Instance.EnableChara.Length; i++)
        {
            if (SingletonBehaviourBase<SaveData>.Instance.EnableChara[i] == 1)
            {
                if (i == currentSelectCharacterIndex)
                {
                    characterDeselectImageObjects[i].SetActive(false);
                    characterSelectImageObjects[i].SetActive(true);
                }
                else
                {
                    characterDeselectImageObjects[i].SetActive(true);
                    characterSelectImageObjects[i].SetActive(false);
                }

                characterUnlockRootObjects[i].SetActive(true);
                characterLockImageObjects[i].SetActive(false);
                if (SingletonBehaviourBase<SaveData>.Instance.IsNewChara[i] == 1)
                {
                    characterNewIconObjects[i].SetActive(true);
                }
                else
                {
                    characterNewIconObjects[i].SetActive(false);
                }
            }
            else
            {
                characterUnlockRootObjects[i].SetActive(false);
                characterLockImageObjects[i].SetActive(true);
            }
        }

        // In game phase 4 the golden share button is hidden; nothing here shows it again for other
        // phases.
        if (SingletonBehaviourBase<GameManager>.Instance.GetGamePhase() == 4)
        {
            goldenTwitterButtonObject.SetActive(false);
        }
    }

    public void OpenPanel()
    {
        currentSelectCharacterIndex = SingletonBehaviourBase<SaveData>.Instance.SelectCharacterIndex;

        // Only the front icon is moved here; the back icon stays where ClosePanel or the last
        // click left it.
        UpdateCharacterSelectIconParent(characterSelectIconObject, characterSelectImageObjects[currentSelectCharacterIndex]);

        root.SetActive(true);

        UpdatePanelButtonDisplay();
    }

    public void ClosePanel()
    {
        root.SetActive(false);

        if (onCloseCallback != null)
        {
            onCloseCallback();
        }

        // Reloading the saved index after the callback drops any pick not confirmed by
        // OnClickDecideButton: with saved index 0, clicking slot 2 and then Close puts both icons
        // back under slot 0.
        currentSelectCharacterIndex = SingletonBehaviourBase<SaveData>.Instance.SelectCharacterIndex;

        UpdateCharacterSelectIconParent(characterSelectIconObject, characterSelectImageObjects[currentSelectCharacterIndex]);
        UpdateCharacterSelectIconParent(characterSelectBackIconObject, characterSelectBackIconRootObjects[currentSelectCharacterIndex]);
    }

    public void OnClickUnlockCharacterButton(int index)
    {
        // The old highlight is turned off before the index changes, then both icons move and the
        // new slot lights; the index is not checked against EnableChara, so only unlocked slots
        // should call this.
        characterDeselectImageObjects[currentSelectCharacterIndex].SetActive(true);
        characterSelectImageObjects[currentSelectCharacterIndex].SetActive(false);

        currentSelectCharacterIndex = index;

        UpdateCharacterSelectIconParent(characterSelectIconObject, characterSelectImageObjects[index]);
        UpdateCharacterSelectIconParent(characterSelectBackIconObject, characterSelectBackIconRootObjects[index]);

        characterDeselectImageObjects[currentSelectCharacterIndex].SetActive(false);
        characterSelectImageObjects[currentSelectCharacterIndex].SetActive(true);

        SingletonBehaviourBase<AudioManager>.Instance.PlaySE(SE.OK);
    }

    public void OnClickDecideButton()
    {
        // Written before ClosePanel, because ClosePanel reloads the index from SaveData and would
        // otherwise revert the choice.
        SingletonBehaviourBase<SaveData>.Instance.SelectCharacterIndex = currentSelectCharacterIndex;

        SingletonBehaviourBase<AudioManager>.Instance.PlaySE(SE.OK);

        ResetNewButtonState();

        ClosePanel();

        SingletonBehaviourBase<SaveData>.Instance.ExecSaveData();
    }

    public void OnClickCloseButton()
    {
        SingletonBehaviourBase<AudioManager>.Instance.PlaySE(SE.OK);

        ResetNewButtonState();

        ClosePanel();
    }

    void ResetNewButtonState()
    {
        // Clears the new flag for every character from 0 to CharaNo.MAX minus one and saves, so
        // the new icons are gone the next time the panel opens.
        for (int i = 0; i < (int)CharaNo.MAX; i++)
        {
            SingletonBehaviourBase<SaveData>.Instance.IsNewChara[i] = 0;
        }

        SingletonBehaviourBase<SaveData>.Instance.ExecSaveData();
    }

    public void OnClickGoldenTwitterButton()
    {
        SingletonBehaviourBase<AudioManager>.Instance.PlaySE(SE.OK);

        // The check dialog appears until its callback has run once; that callback sets and saves
        // the flag before tweeting, so later presses tweet directly.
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
        string url = SingletonBehaviourBase<StringManager>.Instance.GetCharacterSelectTweetString(
            SingletonBehaviourBase<GameManager>.Instance.GetGamePhase(),
            SingletonBehaviourBase<GameManager>.Instance.GetGameServerType());

        Application.OpenURL(url);

        // The GoldenShare unlock flag is set on every tweet, but its dialog is shown only while
        // UnlockDialogAlreadyDisplay for that type is 0.
        SingletonBehaviourBase<CharacterUnlockManager>.Instance.SetUnlockFlag(CharacterUnlockManager.UnlockType.GoldenShare);

        // ゴールド解除
        if (SingletonBehaviourBase<SaveData>.Instance.UnlockDialogAlreadyDisplay[(int)CharacterUnlockManager.UnlockType.GoldenShare] == 0)
        {
            // フラグを更新、セーブ
            SingletonBehaviourBase<SaveData>.Instance.UnlockDialogAlreadyDisplay[(int)CharacterUnlockManager.UnlockType.GoldenShare] = 1;
            // Saving the shown flag before opening the dialog keeps the dialog from appearing on a
            // later tweet.
            SingletonBehaviourBase<SaveData>.Instance.ExecSaveData();

            // Redraws the slots from SaveData when the unlock dialog closes.
            SingletonBehaviourBase<PopWindowManager>.Instance.OpenCharacterUnlockDialog((int)CharacterUnlockManager.UnlockType.GoldenShare, () =>
            {
                UpdatePanelButtonDisplay();
            });
        }
    }

    void UpdateCharacterSelectIconParent(GameObject icon, GameObject parent)
    {
        // Local position and scale are reset after reparenting so the icon sits at the parent's
        // origin at unit scale whatever the parent's transform.
        icon.transform.SetParent(parent.transform);
        icon.transform.localPosition = Vector3.zero;
        icon.transform.localScale = Vector3.one;
    }
}
