/*
 * Builds a report from a message, the local time and optional detail text, writes it over
 * ErrorLog.txt in UTF-8, and then shows the message in a modal error box; AddErrorLog is the same
 * call under another name.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Text;

/// <summary>
/// バグログクラス
/// </summary>
public static class ErrorLogOut
{
	// ★エラー一覧を定義
	public const string ErrCLRString = "Error:000 CLRバージョンエラー";
	public const string ErrInitString = "Error:001 初期化エラー";
	public const string ErrGraphicInitString = "Error:002 グラフィック初期化エラー";
	public const string ErrSoundInitString = "Error:003 サウンド初期化エラー";
	public const string ErrLoadString = "Error:004 ローディングエラー";
	public const string ErrShaderInitString = "Error:005 シェーダ初期化エラー";
	public const string ErrGraphicString = "Error:020 グラフィックエラー";

	public static void ErrorLog(string logStr, string logs) {
		// バックログ作成
		StringBuilder sb = new StringBuilder();
		DateTime dt = DateTime.Now;
		sb.Append(logStr + " ");
		sb.Append("[" + dt.ToString() + "]\n");
		// An empty detail string produces only the message and timestamp line.
		if(logs != "") {
			sb.Append("\n------------------\n" + logs);
		}

		// ファイルに書き出し
		StreamWriter sw = new StreamWriter("ErrorLog.txt", false, Encoding.GetEncoding("utf-8"));
		sw.Write(sb);
		sw.Close();

		// エラー表示
		MessageBox.Show(logStr, "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
	}
	public static void AddErrorLog(string logStr, string logs) { ErrorLog(logStr, logs); }
}
