/*
 * Writes numbered debug lines to DebugLog.txt as UTF-8, reopening the file on each call. The first
 * call of a run overwrites the file and later calls append, and the third call writes "#0003
 * text".
 */
using System.IO;
using System.Text;

public static class DebugLogOut
{
	private static int count = 0;
	private static bool firstFlag = false;
	/// <summary>
	/// ログを表示する
	/// </summary>
	/// <param name="t">
	/// 表示したい文字列を入力
	/// </param>
	public static void Log(string t)
	{
		count++;

		StringBuilder strBuilder = new StringBuilder();
		strBuilder.Append("#"+count.ToString("D4")+" "+t+"\n");

		//結果書き出し	
		StreamWriter outputStream = new StreamWriter("DebugLog.txt" , firstFlag , Encoding.GetEncoding("utf-8"));
		outputStream.Write(strBuilder);
		outputStream.Close();	
		if(!firstFlag) { firstFlag = true; }
	}
}
