/*
 * Animation events call PLAY or STOP by method name with an SE member name; Enum.Parse maps it to
 * SE, throwing on unknown names, and AudioManager plays or stops it.
 */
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
		SE se = (SE)Enum.Parse(typeof(SE), str);
		AudioManager.Instance.PlaySE(se);
		Debug.Log("PLAY:"+se);
	}

	private void STOP(string str)
	{
		SE se = (SE)Enum.Parse(typeof(SE), str);
		AudioManager.Instance.StopSE(se);
		Debug.Log("STOP:"+se);
	}
}
