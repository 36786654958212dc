using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections;

public class JsonOut
{
	/// <summary>
	/// Builds the object by hand with single-quoted values, so every value becomes a JSON string,
	/// e.g. 3 is written as "3"; quotes and backslashes in a key or value are escaped.
	/// </summary>
	public static string GetJsonHashtable(Hashtable inputHashtable)
	{
		string changeJsonStr = "";

		// The foreach casts every key to string, so a non-string key throws.
		foreach(string i in inputHashtable.Keys)
		{
			changeJsonStr += JsonConvert.ToString(i,'\'')+": "+JsonConvert.ToString(System.Convert.ToString(inputHashtable[i]),'\'')+",\n";
		}
		changeJsonStr = "{"+changeJsonStr+"}";
		JContainer clController = JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JContainer>(changeJsonStr);
		return(clController.ToString());
	}

	public static void outputFile(string path,Hashtable inputHashtable)
	{
		Mco.Save_MocoData(path,GetJsonHashtable(inputHashtable),false);
	}
}
