/*
 * Entry point. It creates the game window, reads Setting.json over built-in defaults, passes the
 * results to ScreenInfo, sizes and centres the window, connects update, render, key and close
 * events to GameRoop and the input classes, and then runs the loop. Updates run at 60 per second,
 * and rendering runs at gameFps.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using OpenTK;
using OpenTK.Input;
using OpenTK.Graphics.OpenGL;
using Windows = System.Windows;
using Newtonsoft.Json.Linq;

namespace ValsaTra
{
	public class AppMain
	{
		//プログラム開始(メインループ)
		[STAThread]
		public static void Main()
		{
			//Windows:ウィンドウ変数
			var window = new GameWindow();
			ScreenInfo.SetGameWindow(window);
			// Defaults are used when Setting.json cannot be read or leaves out a key.
			int screenMode = 3;
			int qualityMode = 1;
			bool aspectFlag = false;
			bool vSyncFlag = true;
			int afterWidth = 1024;
			int gameFps = 60;

			var jsonData = new JsonLoader("sozai/st/Setting.json", true);

			// 読み込み成功
			if (jsonData.GetJson() != null) {
				// Each key is read only if present, so a partial file overrides only the keys it
				// lists.
				if (((JToken)jsonData.GetJson())["screenMode"] != null)
					screenMode = (int)((JToken)jsonData.GetJson())["screenMode"];
				if (((JToken)jsonData.GetJson())["qualityMode"] != null)
					qualityMode = (int)((JToken)jsonData.GetJson())["qualityMode"];
				if (((JToken)jsonData.GetJson())["aspectFlag"] != null)
					aspectFlag = (bool)((JToken)jsonData.GetJson())["aspectFlag"];
				if (((JToken)jsonData.GetJson())["vSyncFlag"] != null)
					vSyncFlag = (bool)((JToken)jsonData.GetJson())["vSyncFlag"];
			}
			ScreenInfo.Resize(screenMode);
			ScreenInfo.ChangeViewMode(aspectFlag);
			ScreenInfo.vSyncFlag = vSyncFlag;
			ScreenInfo.qualityMode = qualityMode;

			DebugLogOut.Log (
				"w" + ScreenInfo.nowWidth +
				" h" + ScreenInfo.fullWindowHeight +
				"  fw" + ScreenInfo.fullWindowWidth +
				" wh" + ScreenInfo.fullWindowHeight);

			// Quality 0 gives width 800 and rendering at 30 fps, 1 gives 1024, and 2 gives the
			// current window width; any other value keeps 1024. Every value except 0 keeps 60 fps.
			if (qualityMode == 0) {
				afterWidth = 800;
				gameFps = 30;
			} else if (qualityMode == 1) {
				afterWidth = 1024;
			} else if (qualityMode == 2) {
				afterWidth = ScreenInfo.nowWidth;
			}
			ScreenInfo.ChangeProjection(afterWidth);

			// This runs only when the settings file could not be read, after the defaults have
			// been applied.
			if(jsonData.GetJson() == null) {
				settingData.settingDataAdd ();
			}

			window.WindowBorder = WindowBorder.Fixed;
			window.Title = "百円ヨミコちゃん！";
			// Client area plus two fixed borders and the caption, so the drawable area matches
			// nowWidth by nowHeight; e.g. 1280 wide with 4-pixel borders gives 1288.
			// Both at once: on X11 a Width set is not seen by a Height set that follows it, nor
			// at once by the getters.
			var windowSize = new System.Drawing.Size(ScreenInfo.nowWidth + (Windows.Forms.SystemInformation.FixedFrameBorderSize.Width << 1),
				ScreenInfo.fullWindowHeight + Windows.Forms.SystemInformation.CaptionHeight + (Windows.Forms.SystemInformation.FixedFrameBorderSize.Height << 1));
			window.Size = windowSize;
			// Centres the window on the display; for example, a 1920-wide display and a 1288-wide
			// window give X = 960 - 644 = 316.
			window.X = (DisplayDevice.Default.Width >> 1) - (windowSize.Width >> 1);
			window.Y = (DisplayDevice.Default.Height >> 1) - (windowSize.Height >> 1);

			GL.Viewport(0, 0, ScreenInfo.nowWidth, ScreenInfo.fullWindowHeight);
			GL.ClearColor(0.0f,  0.0f,  0.0f,  0.0f);

			KeyInput.KeyInit ();
			JoyInput.InitializeJoyStick ();

			var gameroop = new GameRoop();
			if(ScreenInfo.vSyncFlag)
				window.VSync = VSyncMode.On;
			else
				window.VSync = VSyncMode.Off;

			int standbyCount = 0;

			window.UpdateFrame += (sender, e) => {
				// Update ticks shorter than 1 ms are ignored and do no input or game work.
				if (e.Time >= 0.001f) {
					JoyInput.GetJoyKey ();
					gameroop.Loading ();	// ゲーム計算
				}
			};

			window.RenderFrame += (sender, e) => {
				// ★1800カウント過ぎたら画面をつけっぱなしにしない設定
				standbyCount++;
				// Counts rendered frames, so CancelStandByMode is called once every 1801 frames,
				// about every 30 seconds at 60 fps.
				if (standbyCount > 1800) {
					standbyCount = 0;
					StandbyMode.CancelStandByMode();
				}

				// フレームレート調整
				FramerateAdjustment.Count (e.Time);

				gameroop.Draw();	// ゲーム描画
			};

			window.KeyDown += (sender, e) => {
				// キー
				KeyInput.KeyDown (e.Key.ToString ());

				// F11キーが押された時の処理
				if(e.Key == Key.F11) {
					// Asks for fullscreen when the window is not fullscreen and for windowed mode
					// when it is.
					ScreenInfo.setFullScreenMode(window.WindowState != WindowState.Fullscreen);
				}

				// ★ESCキーが押された時の処理
				if ((e.Key == Key.Escape) && (! DataLoader.GetLoadingFlag())) {
					// Escape closes the window only while DataLoader reports that no loading is in
					// progress.
					window.Exit();
				}
			};

			window.KeyUp += (sender, e) => {
				// キー
				KeyInput.KeyUp (e.Key.ToString ());
			};

			// ウィンドウが閉じられるとき
			window.Closed += (sender, e) => {
				// Graphics resources are released when the window closes, after the loop ends.
				gameroop.GraphicDevRelease();
			};

			// CLRバージョン
			string runtimeVersion = Assembly.GetExecutingAssembly().ImageRuntimeVersion;
			string systemVersion = RuntimeEnvironment.GetSystemVersion();

			DebugLogOut.Log (
				"CLRバージョン" +
				"\n          SystemVersion :" + systemVersion +
				"\n          RuntimeVersion:" + runtimeVersion);
			DebugLogOut.Log ("ゲームループ開始");

			// The first argument is the update rate, 60 per second, and the second is the render
			// rate set by the quality setting.
			window.Run(60, gameFps);
		}
	}
}
