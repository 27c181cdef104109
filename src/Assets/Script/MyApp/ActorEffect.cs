/*
 * Destroys its GameObject once every attached animator, particle system and Spine skeleton has
 * finished, or once a timeout runs out; setting Loop keeps it alive. Start counts the non-null
 * skeletons and hooks their Complete events, which count playingSpineCount down, while Update
 * polls the animators and particles each frame.
 */
using UnityEngine;
using Spine.Unity;

public class ActorEffect : MonoBehaviourBase
{
	//--------------------------------------------------
	//フィールド
	//--------------------------------------------------
	public bool Loop;
	private bool isSkeleton;
	private int playingSpineCount;
	[SerializeField]public Animator[] animator = new Animator[]{};
	[SerializeField]public ParticleSystem[] particle = new ParticleSystem[]{};
	[SerializeField]public SkeletonAnimation[] skeleton = new SkeletonAnimation[]{};
	/// <summary>
	/// Fallback lifetime in seconds; when it runs out Update destroys the object even if effects
	/// are still playing.
	/// </summary>
	private float timer = 5f;

	//--------------------------------------------------
	//ゲッター/セッター
	//--------------------------------------------------
	public void SetTimer(float time)
	{
		timer = time;
	}
	
	void Start ()
	{
		playingSpineCount = 0;
		if(skeleton!=null)
		{
			for(int i=0; i<skeleton.Length; i++)
			{
				if(skeleton[i]!=null)
				{
					playingSpineCount++;
					skeleton[i].AnimationState.Complete += OnCompleteSpineAnim;
				}
			}
		}
	}

	//spineアニメーション終了時の処理
	void OnCompleteSpineAnim(Spine.TrackEntry trackEntry)
	{
		playingSpineCount--;
	}

	void Update ()
	{
		if(Loop) return;
		if((timer -= Time.deltaTime)>0)
		{
			if(animator!=null)
			{
				for(int i=0; i<animator.Length; i++)
				{
					if(animator[i]!=null)
					{
						// normalizedTime below 1 on layer 0 means that state has not yet played
						// through once, so the object survives this frame.
						if(animator[i].GetCurrentAnimatorStateInfo(0).normalizedTime<1) return;
					}
				}
			}
			if(particle!=null)
			{
				for(int i=0; i<particle.Length; i++)
				{
					if(particle[i]!=null)
					{
						if(particle[i].isPlaying) return;
					}
				}
			}
			if(playingSpineCount>0) return;
		}
		Destroy(this.gameObject);
	}
	
}
