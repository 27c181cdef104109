/*
 * Records character unlocks in SaveData, using the position of each UnlockType value as the index
 * into the EnableChara and IsNewChara arrays. Three public score border constants are also
 * exposed.
 */
using UnityEngine;

public class CharacterUnlockManager : SingletonBehaviourBase<CharacterUnlockManager>
{
	public enum UnlockType
	{
		DefaultUnlock,
		Game1ScoreShare,
		Game2ScoreShare,
		Game3ScoreShare,
		Game1HighScore,
		Game2HighScore,
		Game3HighScore,
		Game1Clear,
		Game2Clear,
		Game3Clear,
		GoldenShare
	}

	public const float CharacterUnlockBorderScoreGame1 = 9f;
	public const int CharacterUnlockBorderScoreGame2 = 300003000;
	public const float CharacterUnlockBorderScoreGame3 = 15f;

	public void Initialize() 
	{
	}

	public void SetUnlockFlag(UnlockType type)
	{
		int typeInt = (int)type;
		// Only the first unlock of a type sets its new-character flag and saves; repeat calls
		// change nothing.
		if(SaveData.Instance.EnableChara[typeInt] == 0){
			SaveData.Instance.IsNewChara[typeInt] = 1;
			SaveData.Instance.EnableChara[typeInt] = 1;
			SaveData.Instance.ExecSaveData();
		}
	}
}
