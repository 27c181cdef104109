/*
 * A minion that shields the witch. Initialize can start it FALL_HEIGHT above its place, and Update
 * then slides it down over FALL_TIME. KnockBack reuses the same from/to interpolation to push it
 * along a shot's direction. Damage plays a hit animation while the minion lives. On death it
 * spawns an effect and reports the kill to the owner.
 */
using UnityEngine;

/// <summary>
/// ゲーム3の雑魚(マジョの盾になる)
/// </summary>
public class Game3Minion : Game3Enemy
{
	// アニメーション
	public Animator mecanim;

	// 落下演出
	const float FALL_HEIGHT = 600.0f;
	const float FALL_TIME = 0.5f;
	// ノックバック時間
	const float KNOCKBACK_TIME = 0.2f;

	// 移動(落下・ノックバック)
	Vector3 moveFrom;
	Vector3 moveTo;
	float moveTime;
	float moveTimer;

	/// <summary>
	/// 登場処理
	/// </summary>
	/// <param name="_fall">上から降ってくる</param>
	public void Initialize(bool _fall)
	{
		if (mecanim == null) mecanim = GetComponentInChildren<Animator>();

		moveTo = MyTransform.localPosition;
		moveTimer = 0.0f;
		if (_fall)
		{
			moveFrom = moveTo + new Vector3(0.0f, FALL_HEIGHT, 0.0f);
			MyTransform.localPosition = moveFrom;
			moveTime = FALL_TIME;
			moveTimer = FALL_TIME;
		}
	}

	void Update()
	{
		if (moveTimer <= 0.0f) return;

		moveTimer -= Time.deltaTime;
		// t runs from 0 to 1 as the timer counts down: with moveTime 0.5 and 0.2 left, t is 0.6.
		float t = 1.0f - Mathf.Max(moveTimer, 0.0f) / moveTime;
		MyTransform.localPosition = moveFrom + (moveTo - moveFrom) * t;
	}

	/// <summary>
	/// ノックバック(弾の進行方向へ押し出す)
	/// </summary>
	public void KnockBack(Vector3 _dir)
	{
		// An unfinished move snaps to its end first, so a knockback during the fall starts from
		// the landing spot.
		if (moveTimer > 0.0f) MyTransform.localPosition = moveTo;

		moveFrom = MyTransform.localPosition;
		moveTo = moveFrom + new Vector3(_dir.x, _dir.y, 0.0f) * owner.GetKnockBack();
		moveTime = KNOCKBACK_TIME;
		moveTimer = KNOCKBACK_TIME;
	}

	/// <summary>
	/// ダメージ(雑魚)
	/// 倒れたら破壊エフェクトを出して退場
	/// </summary>
	public override void Damage(float _damage)
	{
		if (!IsLive()) return;

		hp = Mathf.Max(hp - _damage, 0.0f);
		SingletonBehaviourBase<AudioManager>.Instance.PlaySE(SE.POLE_GUARD);
		if (IsLive())
		{
			if (mecanim) mecanim.SetTrigger("damage");
			return;
		}

		if (mecanim) mecanim.SetTrigger("dead");
		GameObject effect = owner.CreateDestroyEffect();
		effect.transform.position = MyTransform.position;
		owner.ZakoKill();
		owner.ZakoHit();
		owner.DestroyMinion(this);
	}
}
