/*
 * Instantiates effect prefabs from EffectList, indexed by EffectNo, under EffectParent or a given
 * parent, and can destroy all effects under EffectParent. Each new effect is placed at a fixed
 * depth and can be given a lifetime and a layer.
 */
using System;
using UnityEngine;

public class EffectManager : SingletonBehaviourBase<EffectManager>
{
	[SerializeField]
	private Transform EffectParent;
	
	[SerializeField]
	public GameObject[] EffectList;
	
	private const float EffectZ = -3;
	
	public GameObject CreateEffect(EffectNo effectNo, float x, float y, float timer = -1, Transform parent = null, String layer = null)
	{
		// エフェクト取得
		GameObject baseObj = SingletonBehaviourBase<EffectManager>.Instance.EffectList[(int)effectNo];
		// An empty prefab slot yields null and creates nothing.
		if (null == baseObj) {
			return null;
		}
		// エフェクトの生成
		GameObject effectObj = Instantiate<GameObject>(baseObj);
		if (null == effectObj) {
			return null;
		}
		Transform effectTransform = effectObj.transform;
		// Parenting comes before the position is set, so x and y are local to that parent, with z
		// fixed at EffectZ.
		effectTransform.parent = (parent == null) ? SingletonBehaviourBase<EffectManager>.Instance.EffectParent : parent;
		// Transform設定
		effectTransform.localPosition = new Vector3(x, y, EffectZ);
		// Scale設定
		effectTransform.localScale = new Vector3(1.0f, 1.0f,0f);
		// エフェクトタイマー設定
		if (0 < timer) {
			// A timer is only passed on when positive; the default of -1 leaves the effect's own
			// timing alone.
			ActorEffect effect = effectObj.GetComponent<ActorEffect>();
			if (null != effect) {
				effect.SetTimer(timer);
			}
		}
		// レイヤー設定
		if (!String.IsNullOrEmpty(layer)) {
			effectObj.layer = LayerMask.NameToLayer(layer);
		}
		return effectObj;
	}

	public void DestroyEfffect()
	{
		// Only direct children of EffectParent are destroyed; effects created under another parent
		// are left as they are.
		foreach(Transform child in EffectParent){
			Destroy(child.gameObject);
		}
	}

	// Update is called once per frame
	private void Update()
	{
	}
}
