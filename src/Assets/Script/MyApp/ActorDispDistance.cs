/*
 * Writes a distance score into number sprites, lowest digit first, and shows unit marks chosen by
 * how many times 100000000 fits into the score.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 飛距離の表示（スコア＝地形区分×100000000＋距離、単位付き）
/// </summary>
public class ActorDispDistance : MonoBehaviourBase
{
	[SerializeField] private Image[] digits;		//下の桁から5桁（5桁目は億の時のみ）
	[SerializeField] private Image[] units;			//0:m/km 1:万 2:億
	[SerializeField] private GameObject newRecord;

	public void DispDistance(bool flag, int score, bool isNew)
	{
		MyGameObject.SetActive(flag);
		if (!flag) return;
		int unitCount = score / 100000000;
		// Example: 300001234 gives 3, lowered to 2, so units[1] shows while units[2] and the fifth
		// digit stay hidden. Scores from 100000000 to 199999999 give 0, like smaller ones.
		unitCount -= unitCount > 0 ? 1 : 0;
		for (int i = 0; i < digits.Length; i++)
		{
			SpriteManager.Instance.SetNumberImage(digits[i], "UI_NumberFont2_" + score % 10);
			score /= 10;
		}
		digits[4].enabled = unitCount == 3;
		SpriteManager.Instance.SetNumberImage(units[0], "UI_NumberFont2_" + (unitCount < 1 ? 12 : 11));
		SpriteManager.Instance.SetNumberImage(units[1], "UI_NumberFont2_14");
		SpriteManager.Instance.SetNumberImage(units[2], "UI_NumberFont2_13");
		units[1].enabled = unitCount >= 2;
		units[2].enabled = unitCount == 3;
		newRecord.SetActive(isNew);
	}
}
