/*
 * Builds one GL program from a vertex shader and a fragment shader, and collects the names of the
 * attribute and uniform variables while compiling each one. A constructor compiles both shaders
 * and attaches them. Initialize must come next: it links the program and stores the location of
 * every collected name in hashTable, and GetVarID works only after that. When compiling or linking
 * fails, the code writes an error log and calls ScreenInfo.Finish.
 */
using System;
using OpenTK.Graphics.OpenGL;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// シェーダーを作成する為の処理
/// </summary>
public class ShaderProgramLoader
{
	// シェーダのプログラムオブジェクト
	int programObject = 0;
	// uniform_class変数のIDを管理する連想配列
	Hashtable hashTable;
	// 変数名を格納する配列
	string[] varName;
	// 読み込み中の変数名リスト
	List<string> varNameList = new List<string>();

	/// <summary>
	/// ファイルからシェーダを読み込むときのコンストラクタ
	/// </summary>
	/// <param name="DirPath">フォルダ＋ファイル名(拡張子なし)</param>
	public ShaderProgramLoader(string DirPath)
	{
		//作成
		byte[] vertSource = Mco.LoadMocoData(DirPath + ".vert", false, false);
		string vertStr = Encoding.UTF8.GetString (vertSource);
		// Drops the first character whatever it is, which assumes the file begins with one extra
		// character, such as a byte order mark that GetString keeps.
		vertStr = vertStr.Remove (0, 1);
		ShaderMake (vertStr, ShaderType.VertexShader);

		// The fragment shader is read from the ".flag" file next to the ".vert" file.
		byte[] fragSource = Mco.LoadMocoData(DirPath + ".flag", false, false);
		string fragStr = Encoding.UTF8.GetString (fragSource);
		fragStr = fragStr.Remove (0, 1);
		ShaderMake (fragStr, ShaderType.FragmentShader);
	}

	/// <summary>
	/// フロントとバックの２つのシェーダがあるときのコンストラクタ
	/// </summary>
	/// <param name="vertSource">フロントソース</param>
	/// <param name="fragSource">バックソース</param>
	public ShaderProgramLoader(string vertSource, string fragSource)
	{
		//作成
		ShaderMake (vertSource, ShaderType.VertexShader);
		ShaderMake (fragSource, ShaderType.FragmentShader);
	}

	/// <summary>
	/// シェーダーを初期化します
	/// </summary>
	/// <param name="source">シェーダーのソース</param>
	/// <param name="shaderType">シェーダーのタイプ 頂点,フラグメント</param>
	void ShaderMake(string source, ShaderType shaderType)
	{
		string SplitSource;
		int ShaderObject = 0;
		int compileStatus = 0;

		// The first ShaderMake call creates the program, and the second reuses it, so both shaders
		// go into the same program.
		if (programObject == 0) {
			programObject = GL.CreateProgram ();
		}

		//　ASCII以外の文字を削除
		SplitSource = new System.Text.RegularExpressions.Regex(@"[^\x01-\x7E]+").Replace(source, "");

		// 変数名をリストに追加(a_～とu_～)
		string[] splitSource2 = System.Text.RegularExpressions.Regex.Split(SplitSource, "\n");
		// Any line containing "attribute" or "uniform" is collected, and scanning stops at the
		// first line containing "varying". For example, "attribute vec3 a_pos;" becomes "_pos"
		// after the replace, and then "a_pos" with the prefix.
		int SplitSLength = splitSource2.Length;
		for(int i = 0; i < SplitSLength; i++) {
			if(Regex.Match (splitSource2 [i], "attribute").Value == "attribute") {
				varNameList.Add ("a" + Regex.Replace (splitSource2 [i], "attribute .* a|\\;.*", ""));
			} else if(Regex.Match (splitSource2 [i], "uniform").Value == "uniform") {
				varNameList.Add ("u" + Regex.Replace (splitSource2 [i], "uniform .* u|\\;.*", ""));
			} else if(Regex.Match (splitSource2 [i], "varying").Value == "varying") {
				break;
			}
		}

		// バーテックス
		if(shaderType == ShaderType.VertexShader) {
			// Both branches do the same steps; on a compile failure the early return leaves that
			// shader out of the program.
			ShaderObject = GL.CreateShader (shaderType);
			GL.ShaderSource (ShaderObject, SplitSource);
			GL.CompileShader (ShaderObject);
			GL.GetShader (ShaderObject, ShaderParameter.CompileStatus, out compileStatus);

			//簡易エラーチェック
			if (compileStatus == 0) {
				ErrorLogOut.ErrorLog("Error:005 シェーダ初期化エラー", "");
				ScreenInfo.Finish ();
				return;
			}

			GL.AttachShader (programObject, ShaderObject);
			// Deleting after attaching only flags the shader; GL frees it once it is no longer
			// attached.
			GL.DeleteShader (ShaderObject);
		} else {
			ShaderObject = GL.CreateShader (shaderType);
			GL.ShaderSource (ShaderObject, SplitSource);
			GL.CompileShader (ShaderObject);
			GL.GetShader (ShaderObject, ShaderParameter.CompileStatus, out compileStatus);

			//簡易エラーチェック
			if (compileStatus == 0) {
				ErrorLogOut.ErrorLog("Error:005 シェーダ初期化エラー", "");
				ScreenInfo.Finish ();
				return;
			}

			GL.AttachShader (programObject, ShaderObject);
			GL.DeleteShader (ShaderObject);
		}
	}

	/// <summary>
	/// データ初期化
	/// </summary>
	public void Initialize()
	{
		int p;
		// Linking requires both shaders to be attached already, which is why Initialize runs after
		// construction.
		GL.LinkProgram (programObject);
		GL.GetProgram (programObject, GetProgramParameterName.LinkStatus, out p);
		if (p == 0) {
			ErrorLogOut.ErrorLog("Error:005 シェーダ初期化エラー", "");
			ScreenInfo.Finish ();
			return;
		}
		// The list is set to null at the end, so calling Initialize again links again but keeps
		// the first name table.
		if (varNameList != null) {
			int varNameLength = varNameList.ToArray ().Length;

			this.varName = new string[varNameLength];
			hashTable = new Hashtable ();

			for (int i = 0; i < varNameLength; i++) {
				// Any name containing "a_" is looked up as an attribute and every other name as a
				// uniform; GL returns -1 for a name that is absent or unused.
				if(Regex.Match (varNameList [i], "a_").Value == "a_") {
					hashTable [varNameList [i]] = GL.GetAttribLocation (programObject, varNameList [i]);	// 頂点属性のIDを取り出す
				} else {
					hashTable [varNameList [i]] = GL.GetUniformLocation (programObject, varNameList [i]);	// ユニフォーム変数のIDを取り出す
				}
				this.varName [i] = varNameList [i];
			}
			varNameList = null;
		}
	}

	/// <summary>
	/// 変数名を返す
	/// </summary>
	/// <returns>変数名配列</returns>
	public string[] GetVarName()
	{
		return varName;
	}

	/// <summary>
	/// 連想配列にある変数のIDを返す
	/// </summary>
	/// <returns>ID</returns>
	/// <param name="VariableName">変数名(ハッシュテーブルのキー)</param>
	public int GetVarID(string VariableName)
	{
		// Unboxing throws if the name was never collected or if Initialize has not run, because
		// the lookup then returns null or hashTable is null.
		return (int)hashTable[VariableName];
	}

	/// <summary>
	/// シェーダプログラムのIDを返す
	/// </summary>
	/// <value>プログラムオブジェクト</value>
	public int ProgramObject
	{
		get{ return programObject; }
	}
}
