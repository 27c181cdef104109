/*
 * Keeps the witch's health. Each hit that leaves her alive plays a sound and calls
 * owner.WitchShot, at most once every attackWait seconds. Game3Minion reuses the health and
 * overrides Damage.
 */
using UnityEngine;

/// <summary>
/// ゲーム3の敵(マジョ)
/// 雑魚はGame3Minionで派生する
/// </summary>
public class Game3Enemy : MonoBehaviourBase
{
	//オーナー
	protected Game3 owner;

	//体力
	protected float hp;
	protected float maxHp;

	//反撃の間隔(秒)
	[SerializeField]
	[HeaderAttribute("反撃間隔")]
	float attackWait = 3.0f;
	float attackTime;

	public void Setowner(Game3 _owner)
	{
		owner = _owner;
	}

	// 体力を設定(最大値も同じ)
	public void SetHp(float _hp)
	{
		hp = _hp;
		maxHp = _hp;
	}

	public float GetHp()
	{
		return hp;
	}

	public bool IsLive()
	{
		return hp > 0.0f;
	}

	// 残り体力の割合
	public float GetHpPer()
	{
		return (maxHp > 0.0f) ? hp / maxHp : 0.0f;
	}

	/// <summary>
	/// ダメージ(マジョ)
	/// 揺れて、間隔を空けてプレイヤーへ反撃する
	/// </summary>
	public virtual void Damage(float _damage)
	{
		if (!IsLive()) return;

		hp = Mathf.Max(hp - _damage, 0.0f);
		if (!IsLive()) return;

		SingletonBehaviourBase<AudioManager>.Instance.PlaySE(SE.POLE_TILT);
		// attackTime starts at 0, so the first hit she survives always triggers a counter shot.
		if (Time.time >= attackTime)
		{
			attackTime = Time.time + attackWait;
			owner.WitchShot();
		}
	}
}
