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
	/// <summary>
	/// Entry point: reads saved settings, sizes and centres the window, wires input and frame
	/// events, then runs the loop until the window closes.
	/// </summary>
	public class AppMain
	{
		//プログラム開始(メインループ)
		[STAThread]
		public static void Main()
		{
			//Windows:ウィンドウ変数
			var window = new GameWindow();
			ScreenInfo.CreateScreenInfo(window);
			// Defaults used when Setting.json is missing or lacks a key; a missing file is written
			// back out after the screen size is settled.
			int screenMode = 3;
			int qualityMode = 1;
			bool aspectFlag = false;
			bool vSyncFlag = true;
			int afterWidth = 1024;
			int gameFps = 60;

			var jsonData = new JsonLoader("sozai/st/Setting.json", true);

			// 読み込み成功
			if (jsonData.GetJson() != null) {
				// Each key is read only if present, so a partial settings file keeps the defaults
				// for the rest.
				if (((JToken)jsonData.GetJson())["screenMode"] != null)
					screenMode = (int)((JToken)jsonData.GetJson())["screenMode"];
				if (((JToken)jsonData.GetJson())["qualityMode"] != null)
					qualityMode = (int)((JToken)jsonData.GetJson())["qualityMode"];
				if (((JToken)jsonData.GetJson())["aspectFlag"] != null)
					aspectFlag = (bool)((JToken)jsonData.GetJson())["aspectFlag"];
				if (((JToken)jsonData.GetJson())["vSyncFlag"] != null)
					vSyncFlag = (bool)((JToken)jsonData.GetJson())["vSyncFlag"];
			}
			ScreenInfo.ChangeScreenMode(screenMode);
			ScreenInfo.ChangeAspect(aspectFlag);
			ScreenInfo.isVSync = vSyncFlag;
			ScreenInfo.yQualityMode = qualityMode;

			DebugLogOut.Log (
				"w" + ScreenInfo.nowWidth +
				" h" + ScreenInfo.nowHeight +
				"  fw" + ScreenInfo.fullWidth +
				" wh" + ScreenInfo.fullHeight);

			// Quality 0 drops the render width to 800 and the draw rate to 30; quality 2 renders
			// at the current screen width. Any other value keeps 1024 and 60.
			if (qualityMode == 0) {
				afterWidth = 800;
				gameFps = 30;
			} else if (qualityMode == 1) {
				afterWidth = 1024;
			} else if (qualityMode == 2) {
				afterWidth = ScreenInfo.nowWidth;
			}
			ScreenInfo.ChangeScreenScreenWidthHeight(afterWidth);

			if(jsonData.GetJson() == null) {
				jsonData.WriteFile ();
			}

			window.WindowBorder = WindowBorder.Fixed;
			window.Title = "百円ヨミコちゃん！";
			// Client area plus two fixed borders and the caption, so the drawable area matches
			// nowWidth by nowHeight; e.g. 1280 wide with 4-pixel borders gives 1288.
			window.Width = ScreenInfo.nowWidth + (Windows.Forms.SystemInformation.FixedFrameBorderSize.Width << 1);
			window.Height = ScreenInfo.nowHeight + Windows.Forms.SystemInformation.CaptionHeight + (Windows.Forms.SystemInformation.FixedFrameBorderSize.Height << 1);
			// Halving by shift centres the window on the default display.
			window.X = (DisplayDevice.Default.Width >> 1) - (window.Width >> 1);
			window.Y = (DisplayDevice.Default.Height >> 1) - (window.Height >> 1);

			GL.Viewport(0, 0, ScreenInfo.nowWidth, ScreenInfo.nowHeight);
			GL.ClearColor(0.0f,  0.0f,  0.0f,  0.0f);

			KeyInput.InitialKey ();
			JoyInput.InitialJoy ();

			var gameroop = new GameRoop();
			if(ScreenInfo.isVSync)
				window.VSync = VSyncMode.On;
			else
				window.VSync = VSyncMode.Off;

			int standbyCount = 0;

			window.UpdateFrame += (sender, e) => {
				// Skips game logic on updates shorter than a millisecond.
				if (e.Time >= 0.001f) {
					JoyInput.ObserveConnect ();
					gameroop.GameCalc ();	// ゲーム計算
				}
			};

			window.RenderFrame += (sender, e) => {
				// ★1800カウント過ぎたら画面をつけっぱなしにしない設定
				standbyCount++;
				// At 60 draws per second 1800 frames is about 30 seconds between standby calls.
				if (standbyCount > 1800) {
					standbyCount = 0;
					StandbyMode.GameActive();
				}

				// フレームレート調整
				FramerateAdjustment.Sleep (e.Time);

				gameroop.GameDraw();	// ゲーム描画
			};

			window.KeyDown += (sender, e) => {
				// キー
				KeyInput.KeyPress (e.Key.ToString ());

				// F11キーが押された時の処理
				if(e.Key == Key.F11) {
					// フルスクリーンから戻す
					if(window.WindowState == WindowState.Fullscreen) {
						// Passing null restores the desktop resolution before leaving full screen.
						DisplayDevice.Default.ChangeResolution(null);
						window.WindowState = WindowState.Normal;
						ScreenInfo.isFullScreen = false;
					} else {
						// ウィンドウからフルスクリーンに
						DisplayDevice.Default.ChangeResolution (
							DisplayDevice.Default.SelectResolution (ScreenInfo.fullWidth, ScreenInfo.fullHeight, 32, 60f));
						window.WindowState = WindowState.Fullscreen;
						ScreenInfo.isFullScreen = true;
					}
				}

				// ★ESCキーが押された時の処理
				if ((e.Key == Key.Escape) && (! DataLoader.isPath())) {
					window.Exit();
				}
			};

			window.KeyUp += (sender, e) => {
				// キー
				KeyInput.KeyRelease (e.Key.ToString ());
			};

			// ウィンドウが閉じられるとき
			window.Closed += (sender, e) => {
				gameroop.Finish();
			};

			// CLRバージョン
			string runtimeVersion = Assembly.GetExecutingAssembly().ImageRuntimeVersion;
			string systemVersion = RuntimeEnvironment.GetSystemVersion();

			DebugLogOut.Log (
				"CLRバージョン" +
				"\n          SystemVersion :" + systemVersion +
				"\n          RuntimeVersion:" + runtimeVersion);
			DebugLogOut.Log ("ゲームループ開始");

			// Updates run at 60 per second; drawing runs at gameFps, which quality 0 lowers to 30.
			window.Run(60, gameFps);
		}
	}
}
