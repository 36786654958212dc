/*
 * Reads and writes game files under substitute extensions, with an optional reversible byte
 * scramble. A path's extension is swapped for the matching STR_CHG entry, so a .json path is
 * stored as .cnf. Chg_Str rewrites the hex text of the first half of the bytes through the pair
 * table built by PushProcess, then XORs every byte with a fixed value. Chg_Bin undoes these steps
 * in reverse order, so PushProcess must run before any load or save.
 */
using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
public class Mco
{
	public const bool USE_MCO_ENC = true;
	
	public static string[] STR_CHG = {".gf",".mo",".vt",".fg",".cnf"};
	public static string[] EXT = {"png","mqo","vert","flag","json"};
	
	private static int chg_cnt;
	private static string[,] chg_ary;
	
	/// <summary>
	/// The path must contain a dot; the split happens outside the try, so a path without one
	/// throws. The extension is the text after the first dot: for a.b.png that is b, which matches
	/// nothing and leaves the bare path a. With ext_cut, the original path is read unchanged and
	/// not decoded. If reading fails, err_no false logs and exits the game, and otherwise null is
	/// returned.
	/// </summary>
	public static byte[] LoadMocoData(string file_path,bool ext_cut = false,bool err_no = false)
	{
		string[] para_ary = file_path.Split(new string[] { "." }, StringSplitOptions.None);
		string ext_str = "";
		for(int i=0;i<EXT.Length;i++)
		{
			if(para_ary[1] == EXT[i])
			{
				ext_str = STR_CHG[i];
				break;
			}
		}

		ext_str = para_ary[0]+ext_str;
		
		try
		{
			if(ext_cut==false)
			{
				return Chg_Bin(System.IO.File.ReadAllBytes(ext_str));
			}
			else
			{
				return System.IO.File.ReadAllBytes(file_path);
			}
		}
		catch
		{
			if(err_no==false)
			{
				ErrorLogOut.AddErrorLog("Error:004 ローディングエラー","");
				ScreenInfo.ErrorSystemExit();
			}
			return null;
		}
	}

	/// <summary>
	/// Maps the path as LoadMocoData does, so data.json is written to data.cnf; with ext_cut, the
	/// given path is written as plain UTF-8.
	/// </summary>
	public static void Save_MocoData(string file_path,string write_str,bool ext_cut = false)
	{
		string[] para_ary = file_path.Split(new string[] { "." }, StringSplitOptions.None);
		string ext_str = "";
		for(int i=0;i<EXT.Length;i++)
		{
			if(para_ary[1] == EXT[i])
				ext_str = STR_CHG[i];
		}
		ext_str = para_ary[0]+ext_str;

		try
		{
			if(ext_cut==false)
			{
				System.IO.File.WriteAllBytes(ext_str,Chg_Str(System.Text.Encoding.UTF8.GetBytes(write_str)));
			}
			else
			{
				System.IO.File.WriteAllBytes(file_path,System.Text.Encoding.UTF8.GetBytes(write_str));
			}
		}
		catch(Exception e)
		{
			// Unlike a failed read, a failed save is shown and logged but does not end the game.
			ErrorLogOut.AddErrorLog("Error:006 セーブエラー",e.Message);
		}
	}
	
	/// <summary>
	/// Builds chg_ary by splitting the string on "_" into entries and each entry on "," into a from
	/// part and a to part, removing line breaks from the second. An entry without a comma would
	/// throw.
	/// </summary>
	public static void PushProcess()
	{
		string conf_str = "00,g_0f,v_g,0f_v,00";
		
		string[] tag_ary = System.Text.RegularExpressions.Regex.Split(conf_str,"_");
		int tag_count = tag_ary.Length;
		chg_cnt = tag_count;
		chg_ary = new string[tag_count,2];
		for(int i=0 ; i < tag_count ; i++)
		{
			string[] tag2_ary = System.Text.RegularExpressions.Regex.Split(tag_ary[i],",");
			
			chg_ary[i,0] = tag2_ary[0];
			chg_ary[i,1] = tag2_ary[1].Replace("\r","").Replace("\n","");
		}
	}

	/// <summary>
	/// Works in place on byt and returns the same array. With 5 bytes, the first 2 become
	/// space-separated hex tokens that pass through the table while the last 3 stay plain hex. The
	/// spaces are then removed, the text is parsed back two characters per byte, and every byte is
	/// XORed.
	/// </summary>
	public static byte[] Chg_Str(byte[] byt)
	{
		System.Text.StringBuilder str = new System.Text.StringBuilder();
		System.Text.StringBuilder str2 = new System.Text.StringBuilder();
		int i,j;
		int byt_len = byt.Length/2;
		for(i=0;i<byt.Length;i++)
		{
			string str3 = System.Convert.ToString(byt[i],16);
			if(str3.Length == 1)
				str3 = "0" + str3;
			if(i<byt_len)
			{
				str.Append(str3 + " ");
			}
			else
			{
				str2.Append(str3);
			}
		}
		for(i=0;i<chg_cnt;i++)
		{
			str = str.Replace(chg_ary[i,0],chg_ary[i,1]);
		}
		str = str.Replace(" ","");
		str.Append(str2);
		string str_ary =str.ToString();
		int int_num = str.Length/2;
		int str_cnt = 0;
		
		for(i=0;i<int_num;i++)
		{
			byt[i] = System.Convert.ToByte(str_ary.Substring(str_cnt,2),16);
			str_cnt+=2;
		}
		
		for(i=0;i<byt.Length;i++)
		{
			byt[i] = (byte)(byt[i]^53);
		}
		
		return byt;
	}

	
	/// <summary>
	/// Reverses Chg_Str: XOR comes first, then the table pairs are swapped and applied from last to
	/// first, so the substitution Chg_Str made last is undone first. This also changes byt in
	/// place.
	/// </summary>
	public static byte[] Chg_Bin(byte[] byt)
	{
		int i,max,half_max;
		System.Text.StringBuilder str = new System.Text.StringBuilder();
		System.Text.StringBuilder str2 = new System.Text.StringBuilder();
		max = byt.Length;
		half_max = max/2;

		for(i = 0 ; i < max ; i++ )
		{
			byt[i] = (byte)(byt[i]^53);
			string str3 = System.Convert.ToString(byt[i],16);
			if(str3.Length == 1)
				str3 = "0" + str3;
			if(i < half_max)
				str.Append(str3 + " ");
			else
				str2.Append(str3);
		}

		max = chg_cnt-1;
		for( i = max ; i >= 0 ; i-- )
		{
			str = str.Replace(chg_ary[i,1],chg_ary[i,0]);
		}

		str = str.Replace(" ","");
		str.Append(str2);

		string str_tmp = str.ToString();
		max = str_tmp.Length/2;
		int len_cnt = 0;

		for( i = 0 ; i < max ; i ++ )
		{
			byt[i] = System.Convert.ToByte(str_tmp.Substring(len_cnt,2),16);
			len_cnt+=2;
		}
		return byt;
	}
}
