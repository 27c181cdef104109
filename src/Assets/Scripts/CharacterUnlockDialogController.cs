using UnityEngine;

public class CharacterUnlockDialogController : MonoBehaviour
{
    [SerializeField]
    GameObject root = null;

    // 解禁したキャラクターの表示（キャラクター順）
    [SerializeField]
    GameObject[] characterObjects = null;

    System.Action onCloseCallback;


    public void Open(int unlockIndex, System.Action closeCallback)
    {
        for (int i = 0; i < characterObjects.Length; i++)
        {
            // Only the entry at unlockIndex is shown. An index outside the array leaves every
            // entry hidden.
            characterObjects[i].SetActive(i == unlockIndex);
        }
        root.SetActive(true);
        onCloseCallback = closeCallback;
    }

    public void Close(bool withSE = true)
    {
        if (withSE)
        {
            AudioManager.Instance.PlaySE(SE.OK);
        }

        root.SetActive(false);

        // Clear before invoking, so a callback that reopens the dialog keeps its new callback, and
        // a later Close does not run the old one again.
        System.Action callback = onCloseCallback;
        onCloseCallback = null;
        if (callback != null)
        {
            callback();
        }
    }

    public void OnClickCloseButton()
    {
        Close();
    }
}
