/**
 * 入力管理専用クラス。
 * キーボードでキー入力した際、押されているキーのbool値が引っ掛かる。
 */
static class InputStatus {
	//キー番号
	public const int UP_KEY = 1;
	/// <summary>
	/// These are indices 1–9 into keylist. SetKey never writes index 0.
	/// </summary>
	public const int DOWN_KEY = 2;
	public const int LEFT_KEY = 3;
	public const int RIGHT_KEY = 4;
	public const int SHOT_KEY = 5;
	public const int DONT_KEY = 6;
	public const int OPTION_KEY = 7;
	public const int MENU_KEY = 8;
	public const int _7KEY = 9;

	//セッタ
	public static void SetKey(string keyvalue , bool status){
		// Only the exact upper-case strings W, S, A, D, M, K, O, L and P are matched. Any other
		// string, lower case included, is ignored.
		if ( keyvalue == "W" ) {
			keylist[UP_KEY] = status;
		} else if ( keyvalue == "S" ) {
			keylist[DOWN_KEY] = status;
		} else if ( keyvalue == "A" ) {
			keylist[LEFT_KEY] = status;
		} else if ( keyvalue == "D" ) {
			keylist[RIGHT_KEY] = status;
		} else if ( keyvalue == "M" ) {
			keylist[SHOT_KEY] = status;
		} else if ( keyvalue == "K" ) {
			keylist[DONT_KEY] = status;
		} else if ( keyvalue == "O" ) {
			keylist[OPTION_KEY] = status;
		} else if ( keyvalue == "L" ) {
			keylist[MENU_KEY] = status;
		} else if ( keyvalue == "P" ) {
			keylist[_7KEY] = status;
		}

	}
	/// <summary>
	/// This alias forwards to SetKey unchanged.
	/// </summary>
	public static void SetInputStatusInformation(string keyvalue , bool status){ SetKey(keyvalue, status); }
	//ゲッタ
	public static bool GetKey(int keyindex){
		// An index outside 0–9 throws IndexOutOfRangeException. Index 0 always reads false because
		// no setter writes it.
		return keylist[keyindex];
	}

	//キー判定のbool値
	static private bool[] keylist = new bool[10];
}
