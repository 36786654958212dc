/*
 * Loads a file through Mco.LoadMocoData, passing convertFlag through, then decodes the bytes as
 * UTF-8 and parses them into a JContainer. GetContainer and its two aliases return that container,
 * or null when no bytes came back, which callers such as SaveDataLoad check.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System.Text;

/// <summary>
/// Jsonを作成して、C#のクラス等で扱えるようにする
/// </summary>
public class JsonLoader
{
	private JContainer loadedJson;

	/// <summary>
	/// JSON読み込みイニシャライザ
	/// </summary>
	/// <param name="path">
	/// パス
	/// </param>
	/// <param name="convertFlag">
	/// convertAllにする場合はtrue、convertOnlyにする場合はfalse
	/// </param>
	public JsonLoader(string path, bool convertFlag = false)
	{
		var jsonBytes = Mco.LoadMocoData(path,false,convertFlag);
		if(null != jsonBytes)
		{
			loadedJson = JsonConvert.DeserializeObject<JContainer>(Encoding.UTF8.GetString(jsonBytes));
		}
	}

	public JContainer GetJson() { return GetContainer(); }
	public JContainer getData() { return GetContainer(); }

	public JContainer GetContainer()
	{
		if(null != loadedJson)
		{
			return(loadedJson);
		}
		else
		{
			return(null);
		}
	}
}
