using System;
using UnityEngine;

/// <summary>
/// オーディオスクリプト
/// </summary>
public class AudioEvent : MonoBehaviourBase {
	//--------------------------------------------------
	// アニメーションから呼ばれる文字列一致の関数を書く
	//--------------------------------------------------
	private void PLAY(string str)
	{
		SE index = (SE)Enum.Parse(typeof(SE), str);
		AudioManager.Instance.PlaySE(index);
		Debug.Log("PLAY:"+index);
	}

	private void STOP(string str)
	{
		SE index = (SE)Enum.Parse(typeof(SE), str);
		AudioManager.Instance.StopSE(index);
		Debug.Log("STOP:"+index);
	}
}
