/*
 * Plays background music, jingles and sound effects through AudioSource components that Initialize
 * adds to the singleton's game object, all sent to one mixer group. Music loops on one source and
 * currentBgmNo tracks it. A jingle pauses or stops the music, and Update watches the jingle source
 * so that StopJingle resumes the music when the jingle ends. A sound effect call only queues a
 * request; Update drains the queue, gives each request one of the 16 channels and caps how many
 * copies of one clip sound at once. Initialize must run first: until then the music and jingle
 * sources are null and those calls do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : SingletonBehaviourBase<AudioManager>
{
	/// <summary>
	/// Seconds that Mute and Unmute take to blend to their snapshots.
	/// </summary>
	private const float AudioMixerTransitionTime = 1f;
	
	/// <summary>
	/// Prefix of every Resources path; for example, an effect named in seDataList loads from
	/// "sound/se/" plus its name.
	/// </summary>
	private const string SoundDir = "sound/";
	
	/// <summary>
	/// Number of sound effect channels, each backed by its own AudioSource.
	/// </summary>
	private const int MaxSeCh = 16;
	
	/// <summary>
	/// Most channels that one non-looping clip may occupy at once; a looping clip is held to one.
	/// </summary>
	private const int MaxSound = 4;
	
	// BGMの再生で使用するオーディオソース
	private AudioSource bgmAudioSource;
	
	// ジングルの再生で使用するオーディオソース
	private AudioSource jingleAudioSource;
	
	// SEの再生で使用するオーディオソース
	private AudioSourceData[] seAudioSource = new AudioSourceData[MaxSeCh];
	
	// 現在再生中のBGMを識別する番号
	private BGM currentBgmNo;
	
	// ジングル再生状態
	private bool playingJingle;
	
	// BGM音量
	private float BgmVolume = 0.5f;
	
	// ジングル音量
	private float JingleVolume = 1f;
	
	// SE音量
	private float SeVolume = 1f;
	
	// AudioMixer
	[SerializeField]
	private AudioMixer audioMixer;
	
	/// <summary>
	/// Mixer group that every AudioSource created by Initialize outputs to.
	/// </summary>
	[SerializeField]
	private AudioMixerGroup audioMixerGroup;
	
	// ミュートスナップショット
	[SerializeField]
	private AudioMixerSnapshot[] muteSnapshot;
	
	// アクティブスナップショット
	[SerializeField]
	private AudioMixerSnapshot[] unmuteSnapshot;
	
	/// <summary>
	/// Weight array passed with the snapshot arrays to TransitionToSnapshots; it holds one full
	/// weight.
	/// </summary>
	private readonly float[] AudioMixerWeight = new float[] { 1f };
	
	// SE用オーディオクリップ
	private AudioClip[] seAudioClip;
	
	// SE一覧
	private AudioData[] seDataList = new AudioData[] { new AudioData("mr_se_common_01", 1f), new AudioData("mr_se_common_02", 1f), new AudioData("mr_se_common_03", 1f), new AudioData("mr_se_common_04", 1f), new AudioData("mr_se_common_05", 1f), new AudioData("mr_se_common_06", 1f), new AudioData("mr_se_run_01_re", 1f), new AudioData("mr_se_run_02_re", 1f), new AudioData("mr_se_run_03", 1f), new AudioData("mr_se_run_04", 1f), new AudioData("mr_se_run_05", 1f), new AudioData("mr_se_hammer_01", 1f), new AudioData("mr_se_hammer_02", 1f), new AudioData("mr_se_hammer_03", 1f), new AudioData("mr_se_hammer_04", 1f), new AudioData("mr_se_hammer_05", 1f), new AudioData("mr_se_hammer_06", 1f), new AudioData("mr_se_hammer_07", 1f), new AudioData("mr_se_hammer_08", 1f), new AudioData("mr_se_hammer_09", 1f), new AudioData("mr_se_hammer_10", 1f), new AudioData("mr_se_hammer_11", 1f), new AudioData("mr_se_hammer_12", 1f), new AudioData("mr_se_hammer_13", 1f, true), new AudioData("mr_se_hammer_14", 1f, true), new AudioData("mr_se_hammer_15", 1f), new AudioData("mr_se_hammer_16", 1f), new AudioData("mr_se_hammer_17", 1f), new AudioData("mr_se_hammer_18", 1f), new AudioData("mr_se_hammer_19", 1f), new AudioData("mr_se_hammer_20", 1f, true), new AudioData("mr_se_hammer_21", 1f), new AudioData("mr_se_hammer_22", 1f), new AudioData("mr_se_hammer_23", 1f), new AudioData("mr_se_pole_01", 1f), new AudioData("mr_se_pole_02", 1f), new AudioData("mr_se_pole_03", 1f), new AudioData("mr_se_pole_04", 1f), new AudioData("mr_se_pole_05", 1f), new AudioData("mr_se_pole_06", 1f), new AudioData("mr_se_pole_07", 1f), new AudioData("mr_se_pole_08", 1f), new AudioData("mr_se_pole_09", 1f), new AudioData("mr_se_pole_10", 1f), new AudioData("mr_se_pole_11", 1f), new AudioData("mr_se_pole_12", 1f), new AudioData("mr_se_pole_13", 1f), new AudioData("mr_se_pole_14", 1f) };
	
	// SE再生リスト
	private List<AudioSourceData> soundList = new List<AudioSourceData>();
	
	// SE再生リクエスト受付
	private List<SE> registList = new List<SE>();
	
	// ジングル一覧
	private AudioData[] jingleDataList = new AudioData[] { new AudioData("mr_jg_witch_01", 1f), new AudioData("mr_jg_witch_02", 1f), new AudioData("mr_jg_clear_01", 1f), new AudioData("mr_jg_fail_01", 1f) };
	
	// BGM一覧
	private AudioData[] bgmDataList = new AudioData[] { new AudioData("mr_bgm_01", 1f), new AudioData("mr_bgm_02", 1f), new AudioData("mr_bgm_03", 1f), new AudioData("mr_bgm_04", 1f), new AudioData("mr_bgm_05", 1f), new AudioData("mr_bgm_06", 1f), new AudioData("mr_bgm_07", 1f), new AudioData("mr_bgm_08", 1f), new AudioData("mr_bgm_09", 1f) };
	
	private void Start()
	{
	}
	
	/// <summary>
	/// Each frame this first ends a finished jingle so the music comes back, then starts every
	/// effect queued since the last Update.
	/// </summary>
	private void Update()
	{
		// ジングル再生終了チェック
		if (playingJingle && !jingleAudioSource.isPlaying) {
			// isPlaying turns false once the non-looping jingle clip ends.
			StopJingle();
		}
		// SE再生
		if (registList.Count > 0) {
			PlaySE_registList();
		}
	}
	
	// ゲーム開始時に初期化　再生用に音源を突っ込んでおく
	public void Initialize()
	 {
		// BGM再生用オーディオソース
		bgmAudioSource = SingletonBehaviourBase<AudioManager>.Instance.gameObject.AddComponent<AudioSource>();
		// The sources are added to the singleton's game object, so each call to Initialize adds a
		// further set of components.
		bgmAudioSource.outputAudioMixerGroup = audioMixerGroup;
		// BGMオーディオソース停止
		StopBGM();
		// ジングル再生用オーディオソース
		jingleAudioSource = SingletonBehaviourBase<AudioManager>.Instance.gameObject.AddComponent<AudioSource>();
		jingleAudioSource.outputAudioMixerGroup = audioMixerGroup;
		playingJingle = false;
		// SE再生用オーディオソース
		for (int i = 0; i < seAudioSource.Length; i++) {
			seAudioSource[i] = new AudioSourceData();
			seAudioSource[i].se = SingletonBehaviourBase<AudioManager>.Instance.gameObject.AddComponent<AudioSource>();
			seAudioSource[i].se.outputAudioMixerGroup = audioMixerGroup;
		}
		// SEファイル取得
		seAudioClip = new AudioClip[seDataList.Length];
		for (int i = 0; i < seDataList.Length; i++) {
			// Clips load once, in seDataList order, so an SE value cast to int must equal its
			// entry's position; a file that fails to load leaves a null slot, which PlaySE then
			// ignores.
			seAudioClip[i] = Resources.Load<AudioClip>((String.Format("{0}se/{1}", SoundDir, seDataList[i].name)));
		}
		// SE登録削除
		registList.Clear();
	}
	
	public void StopBGM()
	 {
		if (null == bgmAudioSource) {
			return;
		}
		// BGMストップ
		bgmAudioSource.Stop();
		// 再生中BGM番号を無効として設定
		currentBgmNo = BGM.NONE;
	}
	
	public void PlayBGM(BGM bgmNo)
	 {
		if (null == bgmAudioSource) {
			return;
		}
		// ジングル再生中であれば停止
		if (playingJingle) {
			StopJingle();
		}
		// 同じBGMが再生途中であれば再生要求をスルー
		if (bgmNo == currentBgmNo) {
			return;
		}
		// BGM取得
		AudioClip audioClip = Resources.Load<AudioClip>((String.Format("{0}bgm/{1}", SoundDir, bgmDataList[(int)bgmNo].name)));
		//リソースの解放
		Resources.UnloadUnusedAssets();
		// The load and unload run before this check; a missing clip leaves the earlier track and
		// currentBgmNo as they were.
		if (null == audioClip) {
			return;
		}
		// BGM再生
		currentBgmNo = bgmNo;
		bgmAudioSource.loop = true;
		bgmAudioSource.clip = audioClip;
		// Final level is the global music volume times the entry's own; for example 0.5 × 1 gives
		// 0.5.
		bgmAudioSource.volume = BgmVolume * bgmDataList[(int)bgmNo].volume;
		bgmAudioSource.Play();
	}
	
	public void PauseBGM()
	 {
		// WEBGL連携時の音声重複対策　ポーズ→アンポーズを可能にする
		if (null == bgmAudioSource) {
			return;
		}
		// BGMが再生されていなければ終了
		if (currentBgmNo == BGM.NONE) {
			return;
		}
		// BGMポーズ
		bgmAudioSource.Pause();
	}
	
	public void UnPauseBGM()
	 {
		if (null == bgmAudioSource) {
			return;
		}
		// BGMが再生されていなければ終了
		if (currentBgmNo == BGM.NONE) {
			return;
		}
		// BGMアンポーズ
		bgmAudioSource.Play();
		bgmAudioSource.volume = BgmVolume;
	}
	
	public void PlayJingle(JINGLE jingleNo, bool isStopBGM = false)
	 {
		if (null == jingleAudioSource) {
			return;
		}
		// Stopping sets currentBgmNo to NONE, so StopJingle's UnPauseBGM finds no track and the
		// music stays silent; pausing keeps the track, so the music returns when the jingle ends.
		if (isStopBGM) {
			StopBGM();
		} else {
			PauseBGM();
		}
		AudioClip audioClip = Resources.Load<AudioClip>((String.Format("{0}jingle/{1}", SoundDir, jingleDataList[(int)jingleNo].name)));
		//リソースの解放
		Resources.UnloadUnusedAssets();
		if (null == audioClip) {
			return;
		}
		jingleAudioSource.loop = false;
		jingleAudioSource.clip = audioClip;
		jingleAudioSource.volume = JingleVolume * jingleDataList[(int)jingleNo].volume;
		jingleAudioSource.Play();
		// Update only watches the jingle source while this flag is set.
		playingJingle = true;
	}
	
	public void StopJingle()
	 {
		// Music is resumed before the null check, so it comes back even when there is no jingle
		// source.
		UnPauseBGM();
		playingJingle = false;
		if (null == jingleAudioSource) {
			return;
		}
		jingleAudioSource.Stop();
	}
	
	// SE:即時再生せずに再生リクエストを受け付ける
	public void PlaySE(SE seNo)
	{
		if (seAudioSource == null) {
			return;
		}
		// A clip that failed to load is dropped. A repeat request for the same effect before the
		// next Update is also dropped, so each effect starts at most once per drain.
		if (null == seAudioClip[(int)seNo]) {
			return;
		}
		// 同フレームに発生した同じSEは再生しない
		for (int i = 0; i < registList.Count; i++) {
			if (registList[i] == seNo) {
				return;
			}
		}
		registList.Add(seNo);
	}
	
	// SE再生
	private void PlaySE_registList()
	 {
		for (int i = 0; i < registList.Count; i++) {
			// SE登録
			SE seno = registList[i];
			AudioClip playClip = seAudioClip[(int)seno];
			bool loop = seDataList[(int)seno].loop;
			// SE再生可能チャンネル探索
			int ch = SearchSeChannel(playClip, loop);
			if (0 <= ch) {
				// SE再生
				seAudioSource[ch].se.loop = loop;
				seAudioSource[ch].se.clip = playClip;
				seAudioSource[ch].se.volume = SeVolume * seDataList[(int)seno].volume;
				seAudioSource[ch].se.Play();
				// SE再生管理情報登録
				seAudioSource[ch].time = Time.time;
				seAudioSource[ch].no = (int)seno;
			}
		}
		registList.Clear();
	}
	
	// SE再生に空きのあるチャンネルを探す　全部再生中なら、ランダムに選ぶ。
	private int SearchSeChannel(AudioClip clip, bool loop)
	 {
		// 全SEチャンネルから再生中のAudioClip数カウント
		soundList.Clear();
		// Gathers the channels that are playing this exact clip right now.
		for (int i = 0; i < seAudioSource.Length; i++) {
			if (seAudioSource[i].se.clip == clip && seAudioSource[i].se.isPlaying) {
				soundList.Add(seAudioSource[i]);
			}
		}
		// 再生リクエストされたAudioClipがすでに同時発音数上限まで使用中であれば、古いもののみ再生停止する
		if (soundList.Count >= ((loop) ? 1 : MaxSound)) {
			soundList.Sort((AudioSourceData a, AudioSourceData b) => { return a.time.CompareTo(b.time); });
			soundList[0].se.Stop();
		}
		// 空きチャンネル探す
		for (int i = 0; i < seAudioSource.Length; i++) {
			// The lowest-numbered idle channel wins.
			if (!seAudioSource[i].se.isPlaying) {
				return i;
			}
		}
		// 空きが無かったらランダム
		int no = UnityEngine.Random.Range(0, seAudioSource.Length);
		seAudioSource[no].se.Stop();
		return no;
	}

	public void StopAllSE()
	{
		if(seAudioSource == null) {
			return;
		}
		for (int i = 0; i < seAudioSource.Length; i++) {
			seAudioSource[i].se.Stop();
		}
	}
	
	// SE停止　seNo
	public void StopSE(SE seNo)
	 {
		if (seAudioSource == null) {
			return;
		}
		for (int i = 0; i < seAudioSource.Length; i++) {
			// Matches the effect last started on each channel, so every copy of seNo, looping or
			// not, is stopped.
			if (seAudioSource[i].no == (int)seNo) {
				seAudioSource[i].se.Stop();
			}
		}
	}
	
	public void Mute()
	{
		// Blends the mixer to the mute snapshots over AudioMixerTransitionTime seconds; Unmute
		// blends back the same way.
		audioMixer.TransitionToSnapshots(muteSnapshot, AudioMixerWeight, AudioMixerTransitionTime);
	}
	
	public void Unmute()
	{
		audioMixer.TransitionToSnapshots(unmuteSnapshot, AudioMixerWeight, AudioMixerTransitionTime);
	}
	
	/// <summary>
	/// State for one effect channel: its source, when its current clip started and which effect
	/// that was.
	/// </summary>
	private class AudioSourceData
	{
		// AudioSource
		public AudioSource se;
		// SE:再生開始時間
		public float time;
		// SE:SE番号
		public int no;
	}
	
	/// <summary>
	/// One entry in a sound list; name is the file name inside the category folder under SoundDir.
	/// </summary>
	private class AudioData
	{
		public string name;
		// 再生時の音量
		public float volume;
		// ループ再生
		public bool loop;
		public AudioData(string _name, float _volume, bool _loop = false){
			name = _name;
			volume = _volume;
			loop = _loop;
		}
	}
}
