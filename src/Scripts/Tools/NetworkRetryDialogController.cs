/*
 * Shows or hides a retry dialog by activating root, keeps the callback given to Open, and runs it
 * when the retry button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class NetworkRetryDialogController : MonoBehaviour
{
    [SerializeField]
    private GameObject root;

    private System.Action onRetryCallback; //もう一度試してみるボタンをクリックした時のコールバック


    public void Open(System.Action retryCallback)
    {
        root.SetActive(true);

        onRetryCallback = retryCallback;
    }

    public void Close()
    {
        root.SetActive(false);
    }

    public void OnClickRetryButton()
    {
        // If no callback is stored, the button only closes the dialog.
        onRetryCallback?.Invoke();

        Close();

        AudioManager.Instance.PlaySE(SE.OK);
    }
}
