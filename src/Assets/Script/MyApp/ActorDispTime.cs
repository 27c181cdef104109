/*
 * Shows a score as number sprites, one digit per image from the lowest up. Digits beyond the
 * images are dropped, so 12345 in four images shows 2345.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// タイム計測結果の表示（1/100秒単位のスコアを数字スプライトで表示）
/// </summary>
public class ActorDispTime : MonoBehaviourBase
{
	[SerializeField] private Image[] digits;		//1/100秒から順
	[SerializeField] private GameObject newRecord;

	public void DispTime(bool flag, int score, bool isNew)
	{
		MyGameObject.SetActive(flag);
		if (!flag) return;
		for (int i = 0; i < digits.Length; i++)
		{
			SpriteManager.Instance.SetNumberImage(digits[i], "UI_NumberFont2_" + score % 10);
			score /= 10;
		}
		newRecord.SetActive(isNew);
	}
}
