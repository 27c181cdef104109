using UnityEngine;

/// <summary>
/// Shows or hides the dialog by toggling root, which must be assigned in the inspector.
/// </summary>
public class ApplicationUpdateDialogController : MonoBehaviour
{
    [SerializeField]
    GameObject root = null;

    public void Open()
    {
        root.SetActive(true);
    }

    public void Close()
    {
        root.SetActive(false);
    }
}
