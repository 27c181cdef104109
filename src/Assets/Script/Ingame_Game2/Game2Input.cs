/*
 * Turns circular swipes into a spin angle and a smoothed power level for the hammer game. Update
 * must run once per frame after Initialize has set the owning Game2. Each frame it reads the touch
 * from InputManager and clips it to the input rectangle in CalcDelta. InputMouseAction turns that
 * into a signed rotation force, and CalcPowerLevel folds the force into powerLevel and the curved
 * level. Tuning values such as turnWeight, addforceRate, subPowerLevel and powerCurve are read
 * from the owner.
 */
using UnityEngine;

[System.Serializable]
public class Game2Input : IGame2Input
{
	//オーナー
	Game2 owner;
	//移動方向
	float direction;
	//移動方向(前回)
	private float preDirection;
	//移動角度
	private float degree;
	//移動角度(前回)
	private float preDegree;
	//差分(前回)
	private Vector2 preDelta;
	//差分
	private Vector2 delta;
	//ハンマーの角度
	private Vector3 euler;
	//入力エリアの実寸
	private Rect inputArea;
	//指座標
	private Vector2 touchPos;
	//指移動量
	private Vector2 deltaVel;
	//加算される力
	private float addedforce;
	//パワー値
	private float powerLevel;
	//慣性
	private float inertia;
	//パワーに加算する際の遅延
	private float powerFactor;
	//最大パワー値
	private float maximumPower;

	//スワイプ初クリック判定用
	private bool inputStart;

	//スワイプ終了判定用
	private bool inputEnd;

	//下げ気味コントローラーのレート
	private float subPowerRate = 0.5f;
	//下げ気味コントローラーの値
	private float subPowerLevel = 10.0f;

	public int turnType
	{
		get;
		private set;
	}
	public float front
	{
		get;
		private set;
	}
	public float level
	{
		get;
		private set;
	}
	public Game2Input ()
	{
		powerFactor = 1.0f;
		maximumPower = 10000.0f;
	}
	/// <summary>
	/// アップデート
	/// </summary>
	public void Update()
	{
		// While a touch is held, inputStart latches true. On the first frame without a touch,
		// inputEnd copies it, so inputEnd turns true only after at least one touched frame has
		// been released.
		if(SingletonBehaviourBase<InputManager>.Instance.IsTouchDown)
		{
			//入力データを更新する
			InputMouseAction(CalcDelta());
			//クリックしたことを残す
			inputStart = true;
		}else{
			InputMouseAction(Vector2.zero);
			//ヒットしていたら押しているフレームを過ぎて離したときにInputEndをTrueにする
			inputEnd = inputStart;
		}
		//パワー更新
		CalcPowerLevel();
	}
	public bool IsInputEnd()
	{
		return inputEnd;
	}
	public bool IsInputStart()
	{
		return inputStart;
	}
	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(GameBase _gameBase)
	{
		//オーナー設定
		owner = _gameBase as Game2;
		//初期化
		front = 0.0f;
		direction = preDirection = 0.0f;
		degree = preDegree = 0.0f;
		inertia = 0.0f;
		addedforce = 0.0f;
		powerLevel = 0.0f;
		level = 0.0f;
		turnType = 0;
		inputStart = false;
		inputEnd = false;
	}
	/// <summary>
	/// パワー最大値を設定
	/// </summary>
	public void SetMaximumPower(float _power)
	{
		maximumPower = _power;	
	}
	/// <summary>
	/// パワー反映度を設定
	/// </summary>
	public void SetPowerFactor(float _factor)
	{
		powerFactor = _factor;
	}
	/// <summary>
	/// パワーレベルを取得
	/// </summary>
	public float GetPowerLevel()
	{
		return level;
	}
	/// <summary>
	/// 入力エリアを設定
	/// </summary>
	public void SetRectTransform(RectTransform _rect)
	{
		inputArea.xMin = _rect.offsetMin.x;
		inputArea.yMin = _rect.offsetMin.y;
		inputArea.xMax = _rect.offsetMax.x;
		inputArea.yMax = _rect.offsetMax.y;
	}
	/// <summary>
	/// 移動量を計算
	/// </summary>
	/// <returns>移動量</returns>
	public Vector2 CalcDelta()
	{
		touchPos = SingletonBehaviourBase<InputManager>.Instance.LastTouchPos;
		deltaVel = SingletonBehaviourBase<InputManager>.Instance.TouchDelta;

		//移動エリアから外れていたら移動量を０にする
		if(touchPos.x < inputArea.xMin || touchPos.x > inputArea.xMax ||
			touchPos.y < inputArea.yMin || touchPos.y > inputArea.yMax){
			deltaVel = Vector2.zero;
		}
		return deltaVel;
	}
	/// <summary>
	/// 入力からパラメータを計算
	/// </summary>
	/// <param name="_delta">移動値</param>
	private void InputMouseAction(Vector2 _delta)
	{
		//移動Valがほぼ0なら以下の処理はしない
		if(_delta.sqrMagnitude <= 0.0001f){
			// A squared length of 0.0001 means a move of 0.01 units or less. Such frames, and
			// released frames, clear addedforce so CalcPowerLevel gains nothing from them.
			addedforce = 0.0f;
			return;
		}
		//直前の移動量を記録
		preDelta = delta;
		//現在の移動量を更新
		delta = _delta.normalized;

		//前回の移動角度を記録
		preDegree = degree;
		//現在の移動角度を更新
		degree = Mathf.Atan2(delta.y,delta.x) * Mathf.Rad2Deg;

		//前回と今回の移動量の外積で回転方向を計算
		direction = preDelta.x * delta.y - preDelta.y * delta.x;
		//スワイプ量から回転にしたときの力を計算
		float rotForce = _delta.magnitude;

		// direction is the 2D cross product of the previous and current unit deltas, which is the
		// sine of the turn between them. From (1,0) to (0,1) it is 1, a counter-clockwise turn,
		// and the reverse gives -1. Mode 0 uses only its sign times the swipe length and
		// turnWeight; mode 1 uses its size scaled by Rad2Deg.
		if(turnType == 0){
			//回転量の方向に倍率を乗算
			addedforce = rotForce * ((direction > 0.0f)? 1.0f : ((direction < 0.0f)? -1.0f : 0.0f)) * owner.turnWeight;

		}else if(turnType == 1){
			addedforce = direction * Mathf.Rad2Deg;
		}
		//角度を現在の角度に加算
		front += addedforce;
		// Only one 360 is added or removed, so 350 plus 20 gives 10, but a single step larger than
		// 360 degrees can leave front outside the range.
		front = ((front > 360.0f) ? front - 360.0f : ((front < -360.0f)? front + 360.0f : front));
		euler.z = front;
	}
	/// <summary>
	/// パワーレベルを計算
	/// </summary>
	public void CalcPowerLevel()
	{
		//下げ気味コントローラーを取得
		subPowerLevel = owner.subPowerLevel;
		// Example frame at 60 fps with powerFactor 1, owner.subPowerLevel 10 and a previous level
		// of 0: reboundLevel is 1 and subLevel becomes 1 + 10 = 11. powerLevel therefore rises
		// only when the inertia (absolute addedforce times addforceRate) exceeds 11. Both the
		// decrement and the gain shrink as level grows. The level used in these terms is last
		// frame's curved value.
		subPowerRate = owner.subPowerRate;

		//反発値
		float reboundLevel = ((1.0f + (1.0f - powerFactor)));
		//減速値を足す
		float subLevel = subPowerLevel*60*Time.deltaTime;
		//レートを掛ける(パワー値によって変化)
		subLevel = 1.0f + (subLevel * (1.0f - level*0.5f) * reboundLevel);
		//無回転速度を計算
		inertia = ((addedforce < 0.0f) ? (-addedforce) : addedforce) * owner.addforceRate * powerFactor;
		//パワー値を算出
		powerLevel = Mathf.Clamp(powerLevel + inertia * (1.0f - level * 0.6f) - subLevel,0.0f,maximumPower);
		//慣性を使い終わった
		inertia *= 0.7f;
		//レベルを算出
		level = (powerLevel/maximumPower);
		//カーブに合った速度を出す
		level = owner.powerCurve.Evaluate(level);
		//デバック表示
		owner.SetDebugText("inertia:"+inertia.ToString()+"\nsub:"+subLevel.ToString()+"\nlevel:"+powerLevel.ToString());
	}
}
