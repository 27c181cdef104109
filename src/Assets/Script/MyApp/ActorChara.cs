/*
 * Drives a character that may have a Spine skeleton, an Animator or both, which Awake finds among
 * the children. It also toggles up to three effect objects. SetSpineAni skips the name last set,
 * while SetSpineAniForced always clears the skeleton's tracks and restarts on track 0. The name is
 * remembered even without a skeleton. DispEffect shows at most one effect, chosen by level.
 */
using UnityEngine;
using Spine.Unity;

/// <summary>
/// キャラクタ（Spine/Animator）と付随エフェクトの制御
/// </summary>
public class ActorChara : MonoBehaviourBase
{
	//--------------------------------------------------
	//フィールド
	//--------------------------------------------------
	[SerializeField] private SkeletonAnimation skeleton;
	[SerializeField] private Animator animator;
	private GameObject effectSpecial;
	private GameObject effectDash1;
	private GameObject effectDash2;
	private string aniName;

	void Awake()
	{
		FindSpineAni();
	}

	// 子階層からSpine/Animatorを探す
	public void FindSpineAni()
	{
		// The true argument lets the search include inactive children.
		skeleton = GetComponentInChildren<SkeletonAnimation>(true);
		animator = GetComponentInChildren<Animator>(true);
		aniName = null;
	}

	// 同じアニメ再生中なら何もしない
	public void SetSpineAni(string name, bool loop)
	{
		if (aniName == name) return;
		SetSpineAniForced(name, loop);
	}

	public void SetSpineAniForced(string name, bool loop)
	{
		aniName = name;
		if (skeleton == null) return;
		skeleton.ClearState();
		skeleton.AnimationState.SetAnimation(0, name, loop);
	}

	public void ResetAni()
	{
		if (animator != null) animator.Rebind();
		if (skeleton != null) skeleton.Skeleton.SetToSetupPose();
	}

	public void SetTrigger(Animator target, string trigger)
	{
		// A null target falls back to the character's own Animator.
		Animator anim = target != null ? target : animator;
		if (anim != null) anim.SetTrigger(trigger);
	}

	public void SetOrderInLayer(int order)
	{
		if (skeleton == null) return;
		MeshRenderer mesh = skeleton.GetComponent<MeshRenderer>();
		if (mesh != null) mesh.sortingOrder = order;
	}

	// 走りエフェクト 0:なし 1:DASH1 2:DASH2 3:スペシャル
	public void DispEffect(bool flag, int level)
	{
		// A false flag or level 0 hides all three effects. Each setter calls this with false, so a
		// newly assigned effect starts hidden.
		if (effectDash1 != null) effectDash1.SetActive(flag && level == 1);
		if (effectDash2 != null) effectDash2.SetActive(flag && level == 2);
		if (effectSpecial != null) effectSpecial.SetActive(flag && level == 3);
	}

	public void SetEffectSpecial(GameObject obj)
	{
		effectSpecial = obj;
		DispEffect(false, 0);
	}

	public void SetEffectDash1(GameObject obj)
	{
		effectDash1 = obj;
		DispEffect(false, 0);
	}

	public void SetEffectDash2(GameObject obj)
	{
		effectDash2 = obj;
		DispEffect(false, 0);
	}
}
