/*
 * Open stores a callback and shows root; the close button just hides it, while OK hides it, then
 * runs the callback.
 */
using UnityEngine;

public class TwitterCheckDialogController : MonoBehaviour
{
    [SerializeField]
    GameObject root = null;

    System.Action onClickOkCallback;

    public void Open(System.Action callback)
    {
        this.onClickOkCallback = callback;
        this.root.SetActive(true);
    }

    public void Close()
    {
        this.root.SetActive(false);
    }

    public void OnClickCloseButton()
    {
        Close();
    }

    public void OnClickOkButton()
    {
        // Hiding first lets a callback that calls Open leave the dialog shown.
        Close();
        if (this.onClickOkCallback != null)
        {
            this.onClickOkCallback();
        }
    }
}
