/*
 * Caches the transform and gameObject on the first read and returns the stored references
 * afterwards.
 */
using UnityEngine;

/// <summary>
/// Transform/GameObjectをキャッシュするMonoBehaviour基底クラス
/// </summary>
public class MonoBehaviourBase : MonoBehaviour
{
	private Transform myTransform;
	private GameObject myGameObject;

	public Transform MyTransform
	{
		get { return myTransform ? myTransform : (myTransform = transform); }
	}

	public GameObject MyGameObject
	{
		get { return myGameObject ? myGameObject : (myGameObject = gameObject); }
	}
}
