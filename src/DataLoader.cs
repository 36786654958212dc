/// <summary>
/// データロード用クラス
/// </summary>
static class DataLoader
{
	/// <summary>
	/// Set to true when StageModelLoad starts and back to false when completion runs the registered
	/// target. GetLoadingFlag and LoadingCheck both read it.
	/// </summary>
	static bool isLoadingFlag = false;
	/// <summary>
	/// Set to true at the same moment isLoadingFlag is cleared. IsLoadFinish reads it once and then
	/// clears it.
	/// </summary>
	static bool finishFlag = false;

	/// <summary>
	/// ローディング中かどうかを返す
	/// </summary>
	/// <returns>
	/// ローディング中ならばtrueを返す
	/// </returns>
	public static bool GetLoadingFlag() { return isLoadingFlag; }
	public static bool LoadingCheck() { return GetLoadingFlag(); }

	/// <summary>
	/// データのロードが終わったかどうかを返す
	/// </summary>
	/// <returns>
	/// データロードが終わっていたらtrueを返す
	/// </returns>
	public static bool GetFinishFlag() { return finishFlag; }

	/// <summary>
	/// データのロードが終わったかどうかを返し、
	/// 返したら終了したことにする
	/// </summary>
	/// <returns>
	/// データロードが終わっていたらtrueを返す
	/// </returns>
	public static bool IsLoadFinish()
	{
		// This is a read-and-clear check. The first call after a load completes returns true and
		// resets the flag, so later calls return false until the next load finishes.
		if(finishFlag)
		{
			finishFlag = false;
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// ステージ用モデルのロード
	/// </summary>
	/// <param name="sceneId">
	/// ロードするシーンのID。主に処理を分けるのに使用
	/// </param>
	/// <param name="stageId">
	/// ロードするステージのID
	/// </param>
	/// <param name="registTarget">
	/// ロード完了後に入力された関数を登録する
	/// </param>
	public static void StageModelLoad(int sceneId,int stageId,RegistFunc registTarget = null)
	{

		//モデルローダー用
		bool modelLoadCompleted = false;
		//サウンドローダー用
		bool soundLoadCompleted = false;
		
		//モデルパス
		string[] modelNames = null;
		string[] dataNames = null;
		string[] textureFolderNames = null;

		string[] sounds = null;

		// The flag is raised before any loader starts, so code that polls it sees loading while
		// the callbacks are still pending.
		isLoadingFlag = true;

		// Scene 1 loads twelve models, one data file and two sounds. Scene 7 with stage 0 loads
		// only three sounds. Any other pair leaves every list null, so both completion flags are
		// set directly below.
		if(sceneId == 1)
		{
			sounds = new string[]{"test2.ogg","test3.ogg"};

			modelNames = new string[]{
				"mm_001.mqo",
				"mm_002.mqo",
				"mm_003.mqo",
				"mm_004.mqo",
				"mm_005.mqo",
				"mm_006.mqo",
				"mm_007.mqo",
				"mm_008.mqo",
				"mm_009.mqo",
				"mm_010.mqo",
				"mm_011.mqo",
				"mm_012.mqo",
			};

			dataNames = new string[]{ 
				"ms_001.mqo",
			};
		}
		else if(sceneId == 7 && stageId == 0)
		{
			sounds = new string[]{"test2.ogg","test3.ogg","test4.ogg"};
		}

		//シーンの関係でFPSの設定がリセットされるので、ここで再設定
		if(SceneObject.stage_g.id_i1 == 2)
		{
			ScreenInfo.ChangeVSync(ScreenInfo.vSyncFlag);

			//必ず一度GameWindow.SwapBuffers()を呼んでおく
			SceneObject.stage_g.update();

			ScreenInfo.SwapBuffers();
		}

		//データを読んでいるかどうか
		if(dataNames != null || modelNames != null || textureFolderNames != null){
			string[] dataPaths = dataNames;
			string[] modelPaths = modelNames;
			string[] textureFolderPaths = textureFolderNames;

			// The callback captures the local completion flags by closure. Whichever loader
			// reports last sees both flags true, runs registTarget, clears isLoadingFlag and sets
			// finishFlag.
			GraphicsSet.GraphicsLoad(modelPaths,dataPaths,textureFolderPaths,new RegistFunc(delegate(object i){
				//終わったらフラグを切り替える
				modelLoadCompleted = true;

				//ロード終了
				if(modelLoadCompleted && soundLoadCompleted && null != registTarget){
					registTarget.Invocation(null);

					isLoadingFlag = false;
					finishFlag = true;
				}
			}));
		}
		else
		{
			// Having nothing to load counts as done, so the final check below can finish the load
			// at once.
			modelLoadCompleted = true;
		}

		//音声読んでいるかどうか
		if(sounds != null){
			string[] soundsPath = sounds;

			//音声
			SoundPlayer.LoadSound(soundsPath, null, new RegistFunc(delegate(object i){
				//終わったらフラグを切り替える
				soundLoadCompleted = true;

				//ロード終了
				if(modelLoadCompleted && soundLoadCompleted && null != registTarget){
					registTarget.Invocation(null);

					isLoadingFlag = false;
					finishFlag = true;
				}
			}));
		}
		else
		{
			soundLoadCompleted = true;
		}

		//二つともロード完了で、registTargetが入っていたら、入っていた処理を実行
		if(modelLoadCompleted && soundLoadCompleted && null != registTarget){
			registTarget.Invocation(null);

			isLoadingFlag = false;
			finishFlag = true;
		}

	}
}
