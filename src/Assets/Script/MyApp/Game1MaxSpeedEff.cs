using UnityEngine;
using UnityEngine.UI;

public class Game1MaxSpeedEff : MonoBehaviour
{
    [SerializeField]
    private Image imageGuagePlus;   // ゲージ　　プラスマークも含む

    [SerializeField]
    private Image ImageMaxSpeedGuagePlus;   // MAXスピード/GUAGE ゲージ　

     // size[0] = パワーゲージの長さ
    [SerializeField]
    private Vector2 size;

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        // The width follows the gauge fill, for example fillAmount 0.5 with size[0] 200 gives 110.
        // The +10 leaves a width of 10 at empty fill. The height is kept as it is.
        ImageMaxSpeedGuagePlus.rectTransform.sizeDelta = new Vector2(imageGuagePlus.fillAmount * size[0] + 10, ImageMaxSpeedGuagePlus.rectTransform.sizeDelta.y);
    }
}
