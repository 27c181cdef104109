/*
 * Moves one shot per frame toward the first entry of the owner's enemy list (the witch), using
 * only x and y, at owner.allowSpeed units per 60 fps frame. A real shot first tests its path for
 * this frame against live minions and, if one is within AttackRadius, damages the nearest and
 * vanishes. Otherwise it moves, and on reaching the witch it damages her, or shows a miss if she
 * is dead. Fake shots fly the same way but deal no damage. Every shot is destroyed after LIFE_TIME
 * seconds.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ゲーム3のショット(矢・魔法)
/// マジョへ向かって飛び、途中の雑魚に当たるとそちらが受ける
/// </summary>
public class Game3Arrow : MonoBehaviourBase
{
	// 画面外に出る頃合い(秒)
	const float LIFE_TIME = 3.0f;

	Game3 owner;
	bool isArrow;	// 矢か魔法か
	bool isFake;	// 見た目だけ(多段の2発目以降)
	float lifeTimer;
	Vector3 direction = new Vector3(0.0f, 1.0f, 0.0f);

	public void SetOwner(Game3 _owner)
	{
		owner = _owner;
	}

	public void SetType(bool _arrow, bool _fake)
	{
		isArrow = _arrow;
		isFake = _fake;
	}

	void Update()
	{
		if (owner == null) return;

		// 何にも当たらず画面外へ
		lifeTimer += Time.deltaTime;
		if (lifeTimer >= LIFE_TIME)
		{
			Destroy(MyGameObject);
			return;
		}

		// マジョへ向かう
		List<Game3Enemy> enemies = owner.GetEnemyList();
		Game3Enemy witch = (enemies.Count > 0) ? enemies[0] : null;
		Vector3 pos = MyTransform.position;
		// The speed is scaled to a 60 fps frame: allowSpeed 5 at deltaTime 1/30 gives a step of
		// 10.
		float step = owner.allowSpeed * Time.deltaTime * 60.0f;
		bool reach = false;
		// If the witch is gone or inactive, the last direction is kept, so the shot flies straight
		// until LIFE_TIME.
		if (witch && witch.MyGameObject.activeInHierarchy)
		{
			Vector3 to = witch.MyTransform.position - pos;
			float dist = Mathf.Sqrt(to.x * to.x + to.y * to.y);
			if (dist > 0.0f) direction = new Vector3(to.x / dist, to.y / dist, 0.0f);
			reach = dist <= step;
		}
		Vector3 next = reach ? new Vector3(witch.MyTransform.position.x, witch.MyTransform.position.y, pos.z) : pos + direction * step;

		// 進路上の雑魚が先に受ける
		if (!isFake)
		{
			Game3Minion minion = FindMinion(enemies, pos, next);
			if (minion)
			{
				HitMinion(minion);
				Destroy(MyGameObject);
				return;
			}
		}

		MyTransform.position = next;
		if (isArrow)
		{
			MyTransform.localEulerAngles = new Vector3(0.0f, 0.0f, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
		}

		if (reach)
		{
			if (!isFake)
			{
				if (witch.IsLive()) HitWitch(witch);
				else Miss();
			}
			Destroy(MyGameObject);
		}
	}

	/// <summary>
	/// 進路(_from→_to)から攻撃範囲内にいる生きた雑魚のうち一番手前のもの
	/// </summary>
	Game3Minion FindMinion(List<Game3Enemy> _enemies, Vector3 _from, Vector3 _to)
	{
		// Each minion is projected onto the segment. t is the clamped fraction along it. Example:
		// the segment (0,0)→(10,0), a minion at (4,3) and radius 5 give t 0.4 and a gap of 3,
		// which hits. The smallest t wins, and hitT starts at 2 so that any t from 0 to 1 can beat
		// it.
		float radius = owner.AttackRadius();
		float abx = _to.x - _from.x;
		float aby = _to.y - _from.y;
		float len2 = abx * abx + aby * aby;

		Game3Minion hit = null;
		float hitT = 2.0f;
		for (int i = 0; i < _enemies.Count; i++)
		{
			Game3Minion minion = _enemies[i] as Game3Minion;
			if (!minion || !minion.IsLive() || !minion.MyGameObject.activeInHierarchy) continue;

			Vector3 p = minion.MyTransform.position;
			float apx = p.x - _from.x;
			float apy = p.y - _from.y;
			float t = (len2 > 0.0f) ? Mathf.Clamp01((apx * abx + apy * aby) / len2) : 0.0f;
			float dx = apx - abx * t;
			float dy = apy - aby * t;
			if (dx * dx + dy * dy <= radius * radius && t < hitT)
			{
				hit = minion;
				hitT = t;
			}
		}
		return hit;
	}

	// 雑魚に命中
	void HitMinion(Game3Minion _minion)
	{
		GameObject effect = owner.CreateHitEffect();
		effect.transform.position = _minion.MyTransform.position;
		owner.SanaZakoHit();

		// The rate is a percentage: 50 halves the attack power.
		_minion.Damage(owner.GetCharactorAttackPower() * owner.MinionCountDamageRate() / 100.0f);
		if (_minion.IsLive()) _minion.KnockBack(direction);
	}

	// マジョに命中
	void HitWitch(Game3Enemy _witch)
	{
		GameObject effect = owner.CreateHitEffect();
		effect.transform.position = _witch.MyTransform.position;
		owner.SanaWitchHit();

		_witch.Damage(owner.GetCharactorAttackPower());
	}

	// 何にも当たらなかった
	void Miss()
	{
		GameObject effect = owner.CreateMissEffect();
		effect.transform.position = MyTransform.position;
		owner.SanaMissHit();
	}
}
