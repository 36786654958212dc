/*
 * Wraps AL_Sound to load and play named sounds. When audio is available, LoadSound replaces the
 * name map and loads the files on a thread-pool worker. The worker fills soundAry_g and the map,
 * reports each loaded index and then the end, and SoundPlayerEnd_b stays true while it runs.
 * Playback calls look names up in the map and do nothing for names it does not hold.
 */
using System;
using OpenTK.Audio;

public class SoundPlayer
{
	private static SoundObj[] soundAry_g;
	private static System.Collections.Hashtable soundManager_c;
	private static bool SoundPlayerEnd_b;

	public static void Initialize()
	{
		AL_Sound.Initialize();
	}

	/// <summary>
	/// Does nothing when AL_Sound.GetFlag is false; otherwise every sound is disposed before the
	/// audio device is shut down.
	/// </summary>
	public static void Release()
	{
		if(AL_Sound.GetFlag())
		{
			if(soundAry_g != null)
			{
				int max = soundAry_g.Length;
				for(int i=0;i<max;i++)
				{
					soundAry_g[i].Dispose();
					soundAry_g[i] = null;
				}
			}
			DebugLogOut.Log("サウンドデータの開放");
			
			AL_Sound.Finalize();
			
			DebugLogOut.Log("OpenALの開放");
		}
	}

	public static void LoadSound(string[] soundName_ary , RegistFunc r_nextEvent=null , RegistFunc r_completeEvent=null)
	{
		System.Threading.WaitCallback LoadSound_delegate=null;
		SoundLoadTask h_c = new SoundLoadTask();
		h_c.soundName_ary_c = soundName_ary;
		h_c.r_nextEvent_c = r_nextEvent;
		h_c.r_completeEvent_c = r_completeEvent;

		// The map is emptied at once and refilled by the worker. Until then PlayOfWav, PushOfWav,
		// StopWav and SoundVolumeChange skip every name, while GetSoundObject throws.
		soundManager_c = new System.Collections.Hashtable();
		if(AL_Sound.GetFlag())
		{
			SoundPlayerEnd_b = true;
			if(LoadSound_delegate == null)
				LoadSound_delegate=new System.Threading.WaitCallback(h_c.LoadSoundDeta);
			System.Threading.ThreadPool.QueueUserWorkItem(LoadSound_delegate);
		}
		else
		{
			// Without audio nothing is loaded, the completion callback runs at once on the calling
			// thread, and the loading flag is left unchanged.
			if(h_c.r_completeEvent_c != null)
				h_c.r_completeEvent_c.Invocation(null);
		}
	}

	public static bool LoadSound_State()
	{
		return SoundPlayerEnd_b;
	}
	
	/// <summary>
	/// Unlike the play helpers, this does not check the name: a missing entry unboxes null and
	/// throws NullReferenceException.
	/// </summary>
	public static SoundObj GetSoundObject(string tagName_str)
	{
		return soundAry_g[(int)soundManager_c[tagName_str]];
	}
	public static void PlayOfWav(string snd_str, bool loop_b = false)
	{
		if(soundManager_c[snd_str] != null)
			soundAry_g[(int)soundManager_c[snd_str]].Play(loop_b);
	}

	public static void play(string snd_str, bool loop_b = false){ PlayOfWav(snd_str, loop_b); }
	public static void playSound(string snd_str, bool loop_b = false){ PlayOfWav(snd_str, loop_b); }

	public static void PushOfWav(string snd_str, bool reset_b = false)
	{
		if(soundManager_c[snd_str] != null)
			soundAry_g[(int)soundManager_c[snd_str]].SePlay(reset_b);
	}

	public static void ListenerXPos()
	{
		AL_Sound.ListenerXPosSet();
	}

	public static void ListenerYPos()
	{
		AL_Sound.ListenerYPosSet();
	}

	public static void StopWav(string snd_str)
	{ 
		if(soundManager_c[snd_str] != null)
			soundAry_g[(int)soundManager_c[snd_str]].Stop(); 
	}

	public static void SoundVolumeChange(string snd_str , float volume)
	{
		if(soundManager_c[snd_str] != null)
			soundAry_g[(int)soundManager_c[snd_str]].MusicVolume(volume);
	}

	private sealed class SoundLoadTask
	{
		public string[] soundName_ary_c;
		public RegistFunc r_nextEvent_c;
		public RegistFunc r_completeEvent_c;

		/// <summary>
		/// Disposes the previous sounds before creating the new set. If a name appears twice, the
		/// map points to its later index. r_nextEvent_c receives each index as that sound finishes,
		/// from 0 to size - 1.
		/// </summary>
		public void LoadSoundDeta(Object arg)
		{
			if(soundAry_g != null)
			{
				int size2 = soundAry_g.Length;
				for(int i=0;i<size2;i++)
				{
					soundAry_g[i].Dispose();
				}
			}

			int size = soundName_ary_c.Length;
			soundAry_g = new SoundObj[size];

			for(int i=0;i<size;i++)
			{
				soundAry_g[i] = new SoundObj(soundName_ary_c[i]);
				soundManager_c[soundName_ary_c[i]] = i;
				if(r_nextEvent_c != null)
				{
					r_nextEvent_c.Invocation(i);
				}
			}

			// The completion callback runs before SoundPlayerEnd_b is cleared, so a handler that
			// checks LoadSound_State still sees true.
			if(r_completeEvent_c != null)
				r_completeEvent_c.Invocation(null);

			SoundPlayerEnd_b = false;
		}

	}
}
