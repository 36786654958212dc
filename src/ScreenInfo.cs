using OpenTK;
using OpenTK.Graphics.OpenGL;
using System;

/// <summary>
/// Static window and projection state; SetGameWindow must be called before SwapBuffers, Exit or
/// ChangeVSync.
/// </summary>
static class ScreenInfo
{

	/// <summary>
	/// フルスクリーンかどうか
	/// </summary>
	public static bool fullScreenFlag = false;

	/// <summary>
	/// カーソルの表示非表示
	/// </summary>
	public static bool cursolVisibleFlag = false;

	/// <summary>
	/// 16:9描画かどうか
	/// </summary>
	public static bool view169Flag = false;

	/// <summary>
	/// 垂直同期するかどうか
	/// </summary>
	public static bool vSyncFlag = true;

	/// <summary>
	/// Not read by anything in this class.
	/// </summary>
	public static bool screenSizeFlag = false;

	/// <summary>
	/// プロジェクションの横幅
	/// </summary>
	public static int pWidth = 1024;
	/// <summary>
	/// プロジェクションの縦幅
	/// </summary>
	public static int pHeight = 576;

	/// <summary>
	/// プロジェクションのクリッピングのためのビューポートのX座標
	/// </summary>
	public static int pClipPosX = 0;

	/// <summary>
	/// プロジェクションのクリッピングのためのビューポートのY座標
	/// </summary>
	public static int pClipPosY = 224;

	/// <summary>
	/// プロジェクションを描画するウインドウの横幅
	/// </summary>
	public static int windowWidth;

	/// <summary>
	/// プロジェクションを描画するウインドウの縦幅
	/// </summary>
	public static int windowHeight = 0;

	/// <summary>
	/// スクリーンの横幅
	/// </summary>
	public static int fullWindowWidth;

	/// <summary>
	/// スクリーンの縦幅
	/// </summary>
	public static int fullWindowHeight;
	public static int nowWidth { get { return fullWindowWidth; } }

	/// <summary>
	/// 描画範囲の横幅
	/// </summary>
	public static int viewWidth;

	/// <summary>
	/// 描画範囲の縦幅
	/// </summary>
	public static int viewHeight;

	/// <summary>
	/// ビューポートのY座標
	/// </summary>
	public static int windowPosY = 0;
	
	/// <summary>
	/// ゲーム開始時時点からのプロジェクションスケール
	/// </summary>
	public static float projectionSacle = 1.0f;
	
	/// <summary>
	/// 現在のプロジェクションスケール
	/// </summary>
	public static float nowProjectionSacle = 1.0f;
	
	/// <summary>
	/// 範囲設定
	/// </summary>
	public static int viewMode = 0;
	/// <summary>
	/// Not set by anything in this class.
	/// </summary>
	public static int viewModeOld = 0;

	/// <summary>
	/// 画質設定(0..2)
	/// </summary>
	public static int qualityMode = 1;

	private static GameWindow targetWindow;
	
	/// <summary>
	/// プロジェクションの横幅を16:9で換算するとどれが近いかで変更し、
	/// クリッピングに必要な数値を設定する
	/// </summary>
	/// <param name="inputWidth">
	/// プロジェクションの横幅を入れる
	/// </param>
	public static void ChangeProjection(int inputWidth) {

		//プロジェクションの横幅
		pWidth = inputWidth;

		//プロジェクションの縦幅
		pHeight = (int)Math.Round((double)(pWidth / 1.777778f));

		//クリッピング用のVPのY座標
		pClipPosY = (pWidth - pHeight) >> 1;


	}

	/// <summary>
	/// リサイズやフルスクリーンのために
	/// ゲームウインドウを渡す
	/// </summary>
	/// <param name="targetWindow">
	/// ゲームウインドウを入れる
	/// </param>
	public static void SetGameWindow(GameWindow targetWindow)
	{
		ScreenInfo.targetWindow = targetWindow;
	}

	/// <summary>
	/// SwapBuffersを代理で請け負う
	/// </summary>
	public static void SwapBuffers() {
		targetWindow.SwapBuffers();
	}

	/// <summary>
	/// Exitを代理で請け負う
	/// </summary>
	public static void Exit() {
		targetWindow.Exit();
	}
	public static void ErrorSystemExit() { Exit(); }
	public static void Finish() { Exit(); }

	/// <summary>
	/// 【フルスクリーン】の変更
	/// </summary>
	/// <param name="nowFlag">
	/// フルスクリーンにする場合はtrue
	/// </param>
	public static void setFullScreenMode(bool nowFlag)
	{
		// フルスクリーンから戻す
		if(!nowFlag) {
			// Passing null restores the desktop resolution before leaving full screen.
			DisplayDevice.Default.ChangeResolution(null);
			targetWindow.WindowState = WindowState.Normal;
		} else {
			// ウィンドウからフルスクリーンに
			DisplayDevice.Default.ChangeResolution (
				DisplayDevice.Default.SelectResolution (fullWindowWidth, fullWindowHeight, 32, 60f));
			targetWindow.WindowState = WindowState.Fullscreen;
		}
		fullScreenFlag = nowFlag;
	}

	/// <summary>
	/// リサイズ時にプロジェクションを調整して描画できるようにする
	/// </summary>
	/// <param name="setting">
	/// 描画方式設定
	/// </param>
	public static void Resize(int setting)
	{

		//プロジェクションの横幅
		int inWidth = 200;

		//プロジェクションの縦幅
		int inHeight = 200;

		// Any other setting keeps the 200x200 size.
		if(setting == 0)
		{
			inWidth = 1280;
			inHeight = 720;
		}
		else if(setting == 1)
		{
			inWidth = 1024;
			inHeight = 768;
	
		}
		else if(setting == 2)
		{
			inWidth = 800;
			inHeight = 600;
	
		}

		//プロジェクションの横幅
		windowWidth = inWidth;

		//プロジェクションの縦幅を16:9で換算して記録
		windowHeight = (int)Math.Floor((double)(inWidth / 1.77777779f));


		//スクリーンの横幅
		fullWindowWidth = inWidth;
		
		//スクリーンの縦幅
		fullWindowHeight = inHeight;
		
		//描画範囲の横幅
		viewWidth = inWidth;
		
		//描画範囲の縦幅
		viewHeight = inHeight;

		//プロジェクションのスケールを計算
		nowProjectionSacle = ((float)windowWidth/(float)windowHeight);

		//範囲設定
		viewMode = setting;

	}

	/// <summary>
	/// 【16:9描画】の変更
	/// </summary>
	/// <param name="nowFlag">
	/// 【16:9描画】のフラグをnowにしたい場合はtrue（false)
	/// </param>
	public static void ChangeViewMode(bool nowFlag)
	{
		
		view169Flag = nowFlag;

		//16:9描画
		if(view169Flag)
		{
			//ビューポートのY座標を調整
			windowPosY = - ((windowHeight - fullWindowHeight)>>1);
			viewHeight = windowHeight;
		}
		//スーパーフルスクリーン描画
		else
		{
			//ビューポートのY座標を調整
			windowPosY = 0;
			viewHeight = fullWindowHeight;
		}
	}

	/// <summary>
	/// 【垂直同期】の変更
	/// </summary>
	/// <param name="nowFlag">
	/// 【垂直同期】のフラグをnowにしたい場合はtrue
	/// </param>
	public static void ChangeVSync(bool nowFlag)
	{

		vSyncFlag = nowFlag;

		if(vSyncFlag)
		{
			targetWindow.VSync = VSyncMode.On;
		}
		else
		{
			targetWindow.VSync = VSyncMode.Off;
		}

	}
}
