/*
 * Simulates a thrown hammer's flight during the Game2_Throw phase. Initialize derives the launch
 * velocity from the owner's power and direction and resets the scroll. After that, each Execute
 * applies gravity, moves the hammer and scroll, and on touching the ground either bounces or
 * stops. On stopping it converts the flown distance into a score and waits two seconds. Terminate
 * then releases references, destroys the cannon and invokes the end callback. For the SENPAI
 * character the hammer starts hidden and is shown only when the pre-wait runs out and the cannon
 * is created.
 */
using UnityEngine;
using Teldavik;

namespace Teldavik.Ingame_Game2 {
/// <summary>
/// Game2の投擲
/// </summary>
public class Game2Phase_Throw : GamePhase {
	private Game2 owner;
	/// <summary>
	/// True from Initialize until Terminate; it makes Terminate run its cleanup at most once per
	/// throw.
	/// </summary>
	private bool doExec;
	private UnityEngine.Events.UnityAction onEnd;
	private bool execute;
	private Transform hammerTransform;
	private Game2Scroll scroll;
	private Vector3 hammerPosition;
	/// <summary>
	/// Base display offset of the hammer; the displayed y is this plus the clamped flight height.
	/// </summary>
	private Vector3 localPos;
	private Vector3 hammerAngle = Vector3.zero;

	private Vector3 Velocity;
	/// <summary>
	/// Horizontal scroll accumulates the negated horizontal movement, so the background moves
	/// opposite to the hammer.
	/// </summary>
	private float scrollX;	// スクロール量
	private float scrollY;
	private float distance;	// 現在飛んでいる距離
	private bool isBlocking;
	private float blockTime;
	/// <summary>
	/// Number of ground contacts so far; the third contact ends the flight.
	/// </summary>
	private int boundCount;

	private float preWait;
	private bool isMadoCanon;

	public Game2Phase_Throw()
	{
		execute = false;
	}
	/// <summary>
	/// フェーズの終了通知を登録
	/// </summary>
	public void SetOnEnd( UnityEngine.Events.UnityAction _action )
	{
		onEnd = _action;
	}

	public void SetOwner( GameBase _owner )
	{
		owner = _owner as Game2;
	}

	// フェーズ変更通知
	public void NotifyChangePhase( Phase _phase )
	{
		// Every phase receives every change; only the throw phase starts here, and any other phase
		// ends a throw that is still running.
		if( _phase == Phase.Game2_Throw )
		{
			Initialize();
		}
		else if( doExec )
		{
			Terminate();
		}
	}
	
	// イベント通知
	public void NotifyEvent( string _mes )
	{
	}
	
	public void Execute() {
		if( execute == false ) return;

		// Only while preWait is still positive; the flight does not start until it reaches zero.
		if(isMadoCanon && preWait > 0)
        {
			preWait -= Time.deltaTime;
			if(preWait <= 0)
            {
				owner.CreateMadoCanon();
				HammerSetup(true);
            }
			return;
        }

		// After the final landing the hammer stays still for blockTime seconds before the phase
		// ends.
		if( isBlocking ) 
		{
			blockTime -= Time.deltaTime;
			if( blockTime <= 0 )
			{
				Terminate();
			}
			return;
		}

		// 次のフレームでの位置を計算
		Velocity.y += -0.98f * owner.GRAVITY_RATE * Time.deltaTime;
		// 速度は60fpsでの1フレームの移動量
		Vector3 move = Velocity * (Time.deltaTime * 60.0f);

		hammerPosition.x += move.x;
		hammerPosition.y += move.y;

		// ハンマーの表示位置を調整
		Vector3 v = localPos;

		// 位置調整
		if( hammerPosition.y >= 200f ) {
			v.y = localPos.y + 200f;
		}else if( hammerPosition.y < Game2.GROUND_LEVEL )
		{
			v.y = localPos.y + Game2.GROUND_LEVEL;
		}else
		{
			v.y = localPos.y + hammerPosition.y;
		}
		hammerTransform.localPosition = v;

		// スクロール量を調整
		scrollX += -move.x;
		scrollY += -move.y;
		scroll.scrollPosition.x = scrollX;
		

		if( hammerPosition.y > 200f ) {
			scroll.scrollPosition.y = -(hammerPosition.y - 200f);
		}else{
			scroll.scrollPosition.y = 0;
		}

		// 飛んでいる距離の加算
		distance += move.x;

		CalcHammerRotate();
		// Areas 0 and 1 share one landing sound; any area outside 0 to 4 plays no sound.
		if( hammerPosition.y <= Game2.GROUND_LEVEL ) {
			// バウンド間隔処理 
			switch(owner.GetThrowArea())
			{
			case 0:
			case 1:
				
				SingletonBehaviourBase<AudioManager>.Instance.PlaySE(SE.HAM_LAND1);
				break;
			case 2:
				SingletonBehaviourBase<AudioManager>.Instance.PlaySE(SE.HAM_LAND2);
				break;
			case 3:
				SingletonBehaviourBase<AudioManager>.Instance.PlaySE(SE.HAM_LAND3);
				break;
			case 4:
				SingletonBehaviourBase<AudioManager>.Instance.PlaySE(SE.HAM_LAND4);
				break;
			}
			
			//ハンマー埋まらないように位置調整
			float adjust = Game2.GROUND_LEVEL - hammerPosition.y;
			hammerPosition.y = Game2.GROUND_LEVEL;
			localPos.y += adjust;
			Vector3 v2 = hammerTransform.localPosition;
			v2.y = localPos.y + hammerPosition.y;
			hammerTransform.localPosition = v2;

			// 地面に達したのでバウンド or 停止
			if (++boundCount > 2 || owner.IsMissThrow() ) {
				isBlocking = true;
				blockTime = 2f;
				// ハードポイントの位置から最大飛行長を算出
				float converted = owner.ConvertDistance( distance );
				owner.CalcThrowLength( converted );
				owner.InGroundScore( converted );
				int calcscore = owner.CalcThrowLength( converted );
				SingletonBehaviourBase<GameManager>.Instance.SetGame2Score(calcscore);

				owner.SetLastScore(calcscore);

				Debug.Log( "distance=" + distance );
			}else {
				// 反射処理
				Velocity.x *= 0.5f;
				// The first bounce restarts upward at 8 and the second at 7, each with half the
				// previous horizontal speed.
				Velocity.y = 8 - (boundCount - 1 ) ;      
			}
		}
	}

	// 初期化
	void Initialize() {
		doExec = true;
		execute = true;
		distance = 0;
		boundCount = 0;

		// ハンマー
		hammerTransform = owner.GetHammer();
		hammerPosition = Vector3.zero;

		// スクロール
		scroll = owner.GetGame2Scroll();
		scrollX = Game2Scroll.STARTPOSX;
		scroll.scrollPosition.x = scrollX;
		scroll.scrollPosition.y = scrollY = Game2Scroll.STARTPOSY;

		int area = owner.GetThrowArea();
		float throwPower = owner.GetThrowPower();
		float direction = owner.GetThrowDirection();
		localPos = hammerTransform.localPosition;

		// 初速度の算出
		Velocity = Vector3.zero;
		// Direction is scaled onto the angle range: 0 gives ANGLE_LOW and 1 gives ANGLE_LOW plus
		// the full span between the two angles.
		float angleOffset = System.Math.Abs(Game2.ANGLE_HIGH - Game2.ANGLE_LOW);
		float angle = direction * angleOffset + Game2.ANGLE_LOW; 
		if ( owner.IsMissThrow() ) {
			angle = -30;
		}
		// With a positive power and cosine, x is negative, while y has the sign of sin(angle); the
		// -30 miss angle therefore starts the hammer moving downward.
		Velocity.x = Mathf.Cos( angle * Mathf.Deg2Rad ) * (-throwPower * owner.POWER_RATE );
		Velocity.y = -Mathf.Sin( angle * Mathf.Deg2Rad ) * (-throwPower * owner.POWER_RATE );
		Debug.Log("angle:" + angle);
		CalcHammerRotate();

		preWait = owner.preWait;
		isBlocking = false;

		isMadoCanon = (SingletonBehaviourBase<SaveData>.Instance.SelectCharacterIndex == (int)CharaNo.SENPAI);
		hammerTransform.gameObject.SetActive(!isMadoCanon);
	}

	/// <summary>
	/// ハンマー描画セットアップ
	/// </summary>
	void HammerSetup(bool _dispSw){
		hammerTransform = owner.GetHammer();
		hammerTransform.gameObject.SetActive(_dispSw);
	}

	/// <summary>
	/// ハンマーの角度算出
	/// </summary>
	void CalcHammerRotate() {
		// A zero velocity leaves the previous angle unchanged.
		if( Velocity.sqrMagnitude <= 0 ) return;

		// 横が1なのでこれでOK
		float angle = Mathf.Atan2(Velocity.y, -Velocity.x );
		
		// 角度
		hammerAngle.z = 0 - Mathf.Rad2Deg * angle;
		hammerTransform.localEulerAngles = hammerAngle;
	}

	void Terminate()
	{
		// doExec guards against a second Terminate coming from both blockTime expiry and a phase
		// change.
		if( doExec )
		{
			hammerTransform = null;
			doExec = false;
			execute = false;
			scroll = null;
			owner.DestroyCanon();
			if( onEnd != null )
			{
				onEnd.Invoke();
			}
		}
	}
}

}
