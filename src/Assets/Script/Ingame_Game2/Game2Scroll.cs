/*
 * Moves the background root each frame from scrollPosition, wrapping positive x so the tiled
 * texture repeats every TEXSIZE units.
 */
using UnityEngine;

public class Game2Scroll : MonoBehaviour {

	[SerializeField]
	private Transform[] tileTransform = new Transform[0];

	[SerializeField]
	public Vector2 scrollPosition = Vector2.zero;

	[SerializeField]
	private Transform bgRoot;

	public float scroll;

	public static readonly float TEXSIZE = 1334.0f;
	public static readonly float STARTPOSX = -3970.0f;
	public static readonly float STARTPOSY = 0.0f;
	private Vector3 offset = Vector3.zero;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		//タイル管理のオブジェクトがなければ何もしない
		if(tileTransform.Length <= 0){
			return;
		}
		RecalcPosition();
	}
	/// <summary>
	/// タイルの座標を更新
	/// </summary>
	private void RecalcPosition()
	{
		//ひとまずXのスクロール判定
		float posX = scrollPosition.x;
		// Positive x wraps into -TEXSIZE..0: 1500 % 1334 = 166, minus 1334 gives -1168. Negative
		// values such as STARTPOSX pass through unchanged.
		if(posX > 0.0f)
		{
			posX = posX % TEXSIZE;
			posX = posX - TEXSIZE;
		}
		offset.x = posX;
		offset.y = scrollPosition.y;
		offset.z = 0.0f;
		bgRoot.localPosition = offset;
	}
}
