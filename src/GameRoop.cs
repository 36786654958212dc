/*
 * Boots the game and drives its per-frame work. The constructor prepares decoding, graphics,
 * sound, trig tables and scenes, then opens the loading scene and starts the first stage data
 * load, whose callback opens the title scene. Each frame, Loading either uploads finished graphics
 * or updates the current scene, and Draw renders it. Both do this only while no load is running.
 */
using System;
using Newtonsoft.Json.Linq;

public class GameRoop
{
	public const int GLOOP_TITLE = 1;
	public const int GLOOP_LOADING = 2;
	public const int GLOOP_LOADING_UPLOAD = 3;
	public const int GLOOP_SCENE_UPLOAD = 4;
	public const int GLOOP_GAMEROOP = 5;
	
	int gameroop_state_i;
	
	static RegistFunc.func loadinend_func;

	public GameRoop()
	{
		gameroop_state_i = GLOOP_TITLE;

		// Fills the substitution table that Mco's encode and decode steps read, so this must come
		// before any Mco file load or save.
		Mco.PushProcess();
		GraphicsSet.GraphicsLoadStart();
		SoundPlayer.Initialize();
		GameProcess.SetTrigValues();

		// Scenes are registered before the first ChangeScene, because that call looks the id up
		// and initialises whatever it finds there.
		SceneObject.SetScene(GameConfig.SCENE_LOADING,new Scene_loading());
		SceneObject.SetScene(GameConfig.SCENE_GAME_TITLE,new Scene_startMenu());
		SceneObject.SetScene(GameConfig.SCENE_TATLE_TITLE,new Scene_startMenuStageSelect());
		SceneObject.SetScene(GameConfig.SCENE_OPTION,new Scene_startMenuOption());
		SceneObject.SetScene(GameConfig.SCENE_STAGE,new Scene_stage());
		SceneObject.SetScene(GameConfig.SCENE_STAGEEND,new Scene_stageEnd());

		GameSaveData.SaveDataLoad();
		
		SceneObject.ChangeScene(GameConfig.SCENE_LOADING,true);

		int gload_type_i = 1;
		int gload_next_i = 0;
		// The delegate lives in a static field, so every GameRoop passes the same handler.
		if(loadinend_func == null)
			loadinend_func = LoadingEnded;

		DataLoader.StageModelLoad(gload_type_i,gload_next_i,new RegistFunc(loadinend_func));
	}
	
	public void Loading()
	{
		// Once DataLoader reports the load finished, models and materials are uploaded and the
		// loop enters the main state; no scene update runs on that frame.
		if(DataLoader.IsLoadFinish() == true)
		{
			//初回セットアップ
			GraphicsSet.GraphicsSceneLoad();
			gameroop_state_i = GLOOP_GAMEROOP;
		}
		else
		{
			// In any other state, including GLOOP_LOADING_UPLOAD, nothing runs here until
			// IsLoadFinish reports true.
			if(gameroop_state_i==GLOOP_GAMEROOP)
			{
				if(DataLoader.LoadingCheck()==true)
				{
					// The scene that starts a load shows the loading scene itself; switching here
					// could cover the scene that the load's completion has already opened.
					gameroop_state_i = GLOOP_LOADING_UPLOAD;
				}
				else
				{
					// Updates run only once the main loop state has been reached, and not while a load runs.
					SceneObject.stage_g.update();
				}
			}
		}
		
	}

	public void Draw()
	{
		if(DataLoader.LoadingCheck()==false)
		{
			if(gameroop_state_i==GLOOP_GAMEROOP)
			{
				GraphicsSet.ClearScreen();
				SceneObject.stage_g.draw();
				ScreenInfo.SwapBuffers();
			}
		}
	}

	/// <summary>
	/// Each release is skipped while a load is running, so a release requested mid-load leaves
	/// graphics or sound in place.
	/// </summary>
	public void GraphicDevRelease()
	{
		DebugLogOut.Log("データ開放開始");
		if(DataLoader.LoadingCheck()==false)
		{
			GraphicsSet.GraphicsRelease();
		}
		if(DataLoader.LoadingCheck()==false)
		{
			SoundPlayer.Release();
		}
	}

	private static void LoadingEnded(Object arg)
	{
		SceneObject.ChangeScene(GameConfig.SCENE_GAME_TITLE,true);
	}
}
