/*
 * Holds one OpenAL device, one context and 32 sources in static state shared by every caller.
 * Initialize must run first: it opens the default device, makes a context current, generates the
 * sources and sets Flag, and every loading, playback and cleanup method checks Flag before doing
 * anything. Source 0 is kept for music (SourcePlay, SourceStop, SourcePause), while SePlay cycles
 * effects through sources 1 to 31. Load fills a buffer whose id the caller keeps and passes back
 * for playback, and Finalize tears down sources, then context, then device.
 */
using System;
using System.Runtime.InteropServices;
using OpenTK.Audio;
using OpenTK.Audio.OpenAL;
using OpenTK;


/// <summary>
/// OpenALによるサウンド処理
/// </summary>
public class AL_Sound
{
	/// <summary>
	/// Native decoder used by Load: its return value is taken as the byte count to copy out of the
	/// memory that data points to.
	/// </summary>
	[System.Runtime.InteropServices.DllImport("OggVorbis.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
	private static extern int LoadOgg(string fileName, ref System.IntPtr data);

	#region param * constructor

	// フラグ初期化
	private static bool Flag = false;

	// サウンドデバイス、コンテキスト
	private static IntPtr device;
	private static ContextHandle context;

	// ソース
	static int[] source = new int[32];
	/// <summary>
	/// Starts at 1 because source 0 belongs to music; SePlay walks it 1 to 31 and wraps, so after
	/// source[31] it becomes 32, resets to 1, and the 32nd effect cuts off the oldest one.
	/// </summary>
	static int counter = 1;

	#endregion * param

	#region openAL main

	/// <summary>
	/// サウンド初期化.
	/// </summary>
	public static void Initialize()
	{
		// Any failure here, such as no audio device, leaves Flag false so the program keeps
		// running without sound.
		try {
			device = Alc.OpenDevice(null);
			// The context must be current before GenSources, because sources are created in the
			// current context.
			context = Alc.CreateContext(device, (int[])null);
			Alc.MakeContextCurrent(context);

			int i, length;
			length = source.Length;

			for(i = 0; i < length; i++) {
				AL.GenSources(1, out source[i]);	//Generate source
			}

			string LogHeader = "サウンド初期化完了";
			LogHeader += "\n          OpenAL var:" + AL.Get(ALGetString.Version);
			LogHeader += "\n          Vendor:" + AL.Get(ALGetString.Vendor);
			LogHeader += "\n          Renderer:" + AL.Get(ALGetString.Renderer);
			DebugLogOut.Log (LogHeader);
			Flag = true;
		} catch {
			DebugLogOut.Log ("OpenALの初期化に失敗しました");
			Flag = false;
		}
	}

	/// <summary>
	/// サウンドフラグを返す（使われているか）.
	/// </summary>
	public static bool GetFlag()
	{
		return Flag;
	}

	/// <summary>
	/// サウンド終了処理.
	/// </summary>
	public static void Finalize()
	{
		if(Flag) {
			int i, length;
			length = source.Length;

			for(i = 0; i < length; i++) {
				AL.DeleteSource(source[i]);	//Drop source
			}

			// The context is detached before it is destroyed, and the device is closed only after
			// its context is gone.
			if (context != ContextHandle.Zero) {
				Alc.MakeContextCurrent(ContextHandle.Zero);
				Alc.DestroyContext(context);
			}
			if (device != IntPtr.Zero) {
				Alc.CloseDevice(device);
			}
		}
	}

	/// <summary>
	/// データ読み込み.
	/// </summary>
	/// <param name="fName">F name.</param>
	/// <param name="bufferID">Buffer.</param>
	public static void Load(string fName, ref int bufferID)
	{
		if (Flag) {
			try {
				//古いバッファがあったら削除
				if (bufferID != -1) {
					// -1 marks an id with no buffer yet; the IsBuffer check keeps a stale or
					// foreign id from being deleted, and the new id is written back through the
					// ref parameter.
					if(AL.IsBuffer(bufferID)) {
						AL.DeleteBuffer(bufferID);
					}
				}
				//バッファ生成
				AL.GenBuffers(1, out bufferID);

				// バイナリファイル読み込み
				byte[] data;

				// Matches the ".ogg" extension at the end of the name.
				var regexP = new System.Text.RegularExpressions.Regex("\\.ogg$");
				// Value is empty when the name does not end in lowercase ".ogg", so "se.wav" or
				// "bgm.OGG" take the raw-file branch.
				string type = regexP.Match(fName).Value;
				// ogg
				if(type == ".ogg") {
					//ポインタ
					System.IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(1);
					//oggをデコードして格納
					int Size = LoadOgg(fName, ref ptr);
					//ワイドバイトサイズに変換
					data = new byte[Size];
					// Size bytes are copied into managed memory before the native pointer is freed
					// on the next step.
					System.Runtime.InteropServices.Marshal.Copy(ptr, data, 0, data.Length);
					//開放
					System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);

					// The format is fixed, so the decoder output must be interleaved 16-bit stereo
					// at 44100 Hz.
					AL.BufferData(bufferID, ALFormat.Stereo16, data, data.Length, 44100);
				// other
				} else {
					// The whole file is uploaded unchanged in the same fixed format, so it must
					// already hold headerless 16-bit stereo PCM.
					data = System.IO.File.ReadAllBytes(fName);

					AL.BufferData(bufferID, ALFormat.Stereo16, data, data.Length, 44100);
				}
			} catch {
				// A failure with any one file turns off all sound for the rest of the run, not
				// only this file.
				Flag = false;
			}
		}
	}

	/// <summary>
	/// 解放処理
	/// </summary>
	public static void Dispose(ref int bufferID)
	{
		if (Flag) {
			AL.DeleteBuffer(bufferID);
		}
	}

	/// <summary>
	/// ★効果音再生
	/// </summary>
	/// <param name="PlayMusicFlag">ループするか</param>
	public static void SePlay(ref int bufferID, ref bool PlayMusicFlag)
	{
		if (Flag) {
			AL.Source(source [counter], ALSourcei.Buffer, bufferID);
			// Stopping before playing makes the source restart from the beginning even if it was
			// still sounding.
			AL.SourceStop(source [counter]);
			AL.Source(source [counter], ALSourceb.Looping, PlayMusicFlag);
			AL.SourcePlay(source [counter]);
			counter++;
			if(counter >= 32) {
				counter = 1;
			}
		}
	}

	/// <summary>
	/// ★音楽再生
	/// </summary>
	/// <param name="PlayMusicFlag">ループするか</param>
	public static void SourcePlay(ref int bufferID, ref bool PlayMusicFlag)
	{
		if (Flag) {
			// Music always uses source 0, so starting a new track replaces the one playing.
			AL.Source(source [0], ALSourcei.Buffer, bufferID);
			AL.SourceStop(source [0]);
			AL.Source(source [0], ALSourceb.Looping, PlayMusicFlag);
			AL.SourcePlay(source [0]);
		}
	}

	/// <summary>
	/// 全て停止
	/// </summary>
	public static void AllStop()
	{
		if (Flag) {
			int i, length;
			length = source.Length;

			for(i = 0; i < length; i++) {
				// Covers the music source and all 31 effect sources.
				AL.SourceStop(source[i]);
			}
		}
	}

	/// <summary>
	/// 音楽停止
	/// </summary>
	public static void SourceStop()
	{
		if (Flag) {
			AL.SourceStop(source [0]);
		}
	}

	/// <summary>
	/// 音楽一時停止
	/// </summary>
	public static void SourcePause()
	{
		if (Flag) {
			AL.SourcePause(source [0]);
		}
	}

	/// <summary>
	/// リスナーのX座標を原点に
	/// </summary>
	public static void ListenerXPosSet()
	{
		if (Flag) {
			float x, y, z;
			// The full position is read and written back with only X changed, so Y and Z are kept.
			AL.GetListener(ALListener3f.Position, out x, out y, out z);
			AL.Listener(ALListener3f.Position, 0.0f, y, z);
		}
	}

	/// <summary>
	/// リスナーのY座標を原点に
	/// </summary>
	public static void ListenerYPosSet()
	{
		if (Flag) {
			float x, y, z;
			AL.GetListener(ALListener3f.Position, out x, out y, out z);
			AL.Listener(ALListener3f.Position, x, 0.0f, z);
		}
	}

	#endregion openAL main
}
