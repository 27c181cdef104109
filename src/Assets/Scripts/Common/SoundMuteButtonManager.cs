/*
 * Keeps the sound mute toggle in step with the saved setting: Initialize copies SaveData's
 * IsSoundMute into a local flag and applies it to AudioManager. Each button press flips the flag,
 * applies it and saves it, and SetMuteButtonActive only shows or hides the button object.
 */
using UnityEngine;

public class SoundMuteButtonManager : SingletonBehaviourBase<SoundMuteButtonManager>
{
    //  Serialized Field----------------------------------------------------------
    [SerializeField] GameObject muteButtonObject;               //  ミュートボタンのオブジェクト

    //  Value---------------------------------------------------------------------
    bool isMute;            //  サウンドミュートのON/OFF

    //  Functions-----------------------------------------------------------------
    //  初期化
    public void Initialize()
    {
        //  セーブデータの内容から状態をセット
        if( SaveData.Instance.IsSoundMute )
        {
            // SaveData must already be loaded, which its Awake does, before this reads the stored
            // mute value.
            isMute = true;
        }
        else
        {
            isMute = false;
        }

        //  ミュートの状態を更新
        UpdateMuteState();
    }

    //  ミュートボタン押下時
    public void OnClickMuteButton()
    {
        //  ミュートのON/OFF状態を逆にする
        if( isMute )
        {
            isMute = false;
        }
        else
        {
            isMute = true;
        }        

        //  ミュートの状態を更新
        UpdateMuteState();

        //  ミュート状態をセーブデータにセット
        SaveData.Instance.IsSoundMute = isMute;
        // ExecSaveData writes every SaveData field, so other unsaved changes in SaveData are
        // stored along with the mute flag.
        SaveData.Instance.ExecSaveData();
    }

    //  ミュートの状態を更新
    private void UpdateMuteState()
    {
        //  ミュート状態を更新
        if( isMute )
        {
            AudioManager.Instance.Mute();
        }
        else
        {
            AudioManager.Instance.Unmute();
        }
    }

    public void SetMuteButtonActive( bool active )
    {
        // The button reference may be left unassigned in the inspector, in which case the call
        // does nothing.
        if( muteButtonObject != null )
        {
            muteButtonObject.SetActive( active );
        }
    }
}
