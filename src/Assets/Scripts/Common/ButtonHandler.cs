/*
 * Plays the OK sound effect whenever a button's click calls OnClick00.
 */
using UnityEngine;

// ボタン押下時の共通処理
public class ButtonHandler : MonoBehaviour
{
    public void OnClick00()
    {
        AudioManager.Instance.PlaySE(SE.OK);
    }
}
