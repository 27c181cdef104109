/*
 * Parents a set of sweat objects under a given transform and shows only the first n of them;
 * Initialize places and resets it with none shown.
 */
using UnityEngine;

public class ActorSweat : MonoBehaviourBase
{
	//--------------------------------------------------
	//フィールド
	//--------------------------------------------------
	[SerializeField]private GameObject[] sweats;//0～3
	private int dispCount;
	
	//--------------------------------------------------
	//ゲッター/セッター
	//--------------------------------------------------
	public void Initialize(Transform trans)
	{
		MyTransform.parent = trans;
		MyTransform.localPosition = new Vector3(0, -50, 0);
		MyTransform.localScale = Vector3.one;
		// -1 matches no valid count, so the DispSweats(0) call below is not skipped by the repeat
		// check.
		dispCount = -1;
		DispSweats(0);
	}
	
	// 汗の数
	public void DispSweats(int n)
	{
		if(dispCount==n || n>sweats.Length) return;
		for (int i = 0; i < sweats.Length; i++) sweats[i].SetActive(i<n);
		dispCount = n;
	}
	


}
