/// <summary>
/// 音源
/// </summary>
public class SoundObj
{
	int bufID;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="fName">ファイル名</param>
	public SoundObj(string fName)
	{
		if(fName != "")
		{
			Load (fName);
		}
	}

	/// <summary>
	/// サウンド読み込み
	/// </summary>
	/// <param name="fName">ファイル名</param>
	public void Load(string fName)
	{
		//サウンド読み込み
		AL_Sound.Load("sozai/" + fName, ref bufID);
	}

	/// <summary>
	/// 解放処理
	/// </summary>
	public void Dispose()
	{
		AL_Sound.Dispose(ref bufID);
	}

	/// <summary>
	/// ★効果音再生
	/// </summary>
	/// <param name="PlayMusicFlag">ループするか</param>
	public void SePlay(bool PlayMusicFlag = false)
	{
		// Sound effects rotate through sources 1 to 31; music uses source 0.
		AL_Sound.SePlay(ref bufID, ref PlayMusicFlag);
	}

	/// <summary>
	/// 音楽再生
	/// </summary>
	/// <param name="PlayMusicFlag">ループするか</param>
	public void Play(bool PlayMusicFlag = false)
	{
		AL_Sound.SourcePlay(ref bufID, ref PlayMusicFlag);
	}

	/// <summary>
	/// 停止
	/// </summary>
	public void Stop()
	{
	}

	/// <summary>
	/// 一時停止
	/// </summary>
	public void Pause()
	{
	}

	/// <summary>
	/// ボリューム変更
	/// </summary>
	public void MusicVolume(float num)
	{
	}
}
