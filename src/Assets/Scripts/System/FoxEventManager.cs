using System;
using System.Collections.Generic;

public class FoxEventManager : SingletonBehaviourBase<FoxEventManager>
{
	public enum FoxEventTag{
		None,
		CharacterUnlock1,
		CharacterUnlock2,
		CharacterUnlock3,
		CharacterUnlock4,
		CharacterUnlock5,
		CharacterUnlock6,
		CharacterUnlock7,
		CharacterUnlock8,
		CharacterUnlock9,
		CharacterUnlock10,
		ClickMainBanner,
		ClickSpecialBanner,
		Game1PlayCount,
		Game2PlayCount,
		Game3PlayCount,
	}
	
	/// <summary>
	/// Indexed by (int)tag − 1 because None has no name; e.g. Game1PlayCount = 13 maps to entry 12.
	/// The order must match FoxEventTag, and passing None to SetFoxEvent throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	private readonly List<String> FoxEventTagStringList;
	
	/// <summary>
	/// Built once per instance and never changed afterwards.
	/// </summary>
	public FoxEventManager()
	{
		var list = new List<String>();
		list.Add("CharacterUnlock1" );
		list.Add("CharacterUnlock2" );
		list.Add("CharacterUnlock3" );
		list.Add("CharacterUnlock4" );
		list.Add("CharacterUnlock5" );
		list.Add("CharacterUnlock6" );
		list.Add("CharacterUnlock7" );
		list.Add("CharacterUnlock8" );
		list.Add("CharacterUnlock9" );
		list.Add("CharacterUnlock10");
		list.Add("ClickMainBanner");
		list.Add("ClickSpecialBanner");
		list.Add("Game1PlayCount");
		list.Add("Game2PlayCount");
		list.Add("Game3PlayCount");
		FoxEventTagStringList = list;
	}

	protected override void Awake()
	{
		base.Awake();
	}

	// Use this for initialization
	public void Initialize()
	{
	}

	// イベント記録
	public void SetFoxEvent(FoxEventTag tag, String countString)
	{
		// イベント名とパラメータ
		Galtavex.FoxEvent foxEvent = new Galtavex.FoxEvent(FoxEventTagStringList[(int)tag - 1], (int)tag);
		// 必ずcounterというキーで指定して下さい
		foxEvent.addParam("counter", countString);
		// イベント送信
		Galtavex.Fox.trackEvent(foxEvent);
	}
	
	/// <summary>
	/// Unlock types without a case, such as DefaultUnlock, map to None, which SetFoxEvent cannot
	/// send.
	/// </summary>
	public FoxEventTag ConvertUnlockTypeToFoxEventTag(CharacterUnlockManager.UnlockType type){
		FoxEventTag foxEventTag = FoxEventTag.None;
		switch(type){
			case CharacterUnlockManager.UnlockType.Game1ScoreShare:
				foxEventTag = FoxEventTag.CharacterUnlock1;
				break;
			case CharacterUnlockManager.UnlockType.Game2ScoreShare:
				foxEventTag = FoxEventTag.CharacterUnlock2;
				break;
			case CharacterUnlockManager.UnlockType.Game3ScoreShare:
				foxEventTag = FoxEventTag.CharacterUnlock3;
				break;
			case CharacterUnlockManager.UnlockType.Game1HighScore:
				foxEventTag = FoxEventTag.CharacterUnlock4;
				break;
			case CharacterUnlockManager.UnlockType.Game2HighScore:
				foxEventTag = FoxEventTag.CharacterUnlock5;
				break;
			case CharacterUnlockManager.UnlockType.Game3HighScore:
				foxEventTag = FoxEventTag.CharacterUnlock6;
				break;
			case CharacterUnlockManager.UnlockType.Game1Clear:
				foxEventTag = FoxEventTag.CharacterUnlock7;
				break;
			case CharacterUnlockManager.UnlockType.Game2Clear:
				foxEventTag = FoxEventTag.CharacterUnlock8;
				break;
			case CharacterUnlockManager.UnlockType.Game3Clear:
				foxEventTag = FoxEventTag.CharacterUnlock9;
				break;
			case CharacterUnlockManager.UnlockType.GoldenShare:
				foxEventTag = FoxEventTag.CharacterUnlock10;
				break;
		}
		return foxEventTag;
	}
}
