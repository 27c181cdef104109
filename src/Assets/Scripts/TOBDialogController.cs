/*
 * Open shows root and stores a callback; Close optionally plays the OK sound, hides root, then
 * runs that callback.
 */
using UnityEngine;

public class TOBDialogController : MonoBehaviour
{
    [SerializeField]
    GameObject root = null;

    System.Action onCloseCallback;


    public void Open(System.Action closeCallback)
    {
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

        // The callback is not cleared, so repeated Close calls run it again.
        if (onCloseCallback != null)
        {
            onCloseCallback();
        }
    }

    public void OnClickCloseButton()
    {
        Close();
    }
}
