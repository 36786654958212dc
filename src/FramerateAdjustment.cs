/*
 * フレームレートを取る専用クラス
 */
public static class FramerateAdjustment {

	//フレームごとに経過時間を加算する。
	//1秒たったらその間のフレーム数を記録。
	static public void Count( double delta ){
		count++;
		total_time += delta;
		// Time past one second is dropped, so each window restarts from zero.
		if ( total_time >= 1.0 ) {
			//１秒量
			Speed = count;
			//初期化
			count = 0;
			total_time = 0;
		}
	}

	/// <summary>
	/// The last one-second count is clamped to 0–99. Before the first full second it is still 0.
	/// </summary>
	public static int FrameRate() {
		int	ret = Speed;
		if ( ret > 99 ) {
			ret = 99;
		} else if ( ret < 0 ) {
			ret = 0;
		}
		return ret;
	}

	//カウント
	static private int count;
	//速度
	static private int Speed;
	//トータルカウント
	static private double total_time;
}
