/*
 * Holds save progress in static fields: the unlocked-stage count, a best score per stage under
 * keys "id<i>", and four item values per stage under "id<i><n>". SaveDataLoad fills these from
 * sozai/st/SaveData.json, and SaveDataSave writes them back through JsonOut under "stageScore_<i>"
 * and "coin_<i><n>" for each unlocked index. The setters keep the higher value, and UnlockStage
 * adds zeroed entries for the next stage.
 */
using System;
using System.Collections;

static class GameSaveData
{
	/// <summary>
	/// ステージ情報
	/// </summary>
	public static int unlockStageNum = 1;
	public static int stack { get { return unlockStageNum; } }
	public static Hashtable stageScoreTable = new Hashtable();
	public static Hashtable stageCoinTable = new Hashtable();

	public static void SaveDataLoad() {
		JsonLoader jl = new JsonLoader("sozai/st/SaveData.json",true);
		if(jl.GetContainer() != null)
		{
			unlockStageNum = (int)jl.GetContainer()["unlockStageNum"];
			int ld = (int)jl.GetContainer()["unlockStageNum"];
			if(ld > 0)
			{
				for(int i = 0; i < ld; i++)
				{
					string stageName = "id"+i.ToString();
					stageScoreTable[stageName] = jl.GetContainer()["stageScore_"+i.ToString()];
					stageCoinTable[stageName+"0"] = jl.GetContainer()["coin_"+i.ToString()+"0"];
					stageCoinTable[stageName+"1"] = jl.GetContainer()["coin_"+i.ToString()+"1"];
					stageCoinTable[stageName+"2"] = jl.GetContainer()["coin_"+i.ToString()+"2"];
					stageCoinTable[stageName+"3"] = jl.GetContainer()["coin_"+i.ToString()+"3"];
				}
			}
			else
			{
				// With a count of zero or less, stage 0 gets zeroed entries so that the getters
				// for id 0 return 0. The no-file branch below does the same.
				stageScoreTable["id0"] = 0;
				stageCoinTable["id00"] = 0;
				stageCoinTable["id01"] = 0;
				stageCoinTable["id02"] = 0;
				stageCoinTable["id03"] = 0;
			}
		}
		else
		{
			stageScoreTable["id0"] = 0;
			stageCoinTable["id00"] = 0;
			stageCoinTable["id01"] = 0;
			stageCoinTable["id02"] = 0;
			stageCoinTable["id03"] = 0;
		}
	}

	public static void SaveDataSave() {
		Hashtable saveJson = new Hashtable();
		saveJson["unlockStageNum"] = unlockStageNum;
		int cd = unlockStageNum;
		// Only indices below unlockStageNum are written. For example, a count of 3 writes
		// stageScore_0 to stageScore_2 and coin_00 to coin_23.
		for(int i = 0; i < cd; i++)
		{
			string stageName = "id"+i.ToString();
			saveJson["stageScore_"+i.ToString()] = stageScoreTable[stageName];
			saveJson["coin_"+i.ToString()+"0"] = stageCoinTable[stageName+"0"];
			saveJson["coin_"+i.ToString()+"1"] = stageCoinTable[stageName+"1"];
			saveJson["coin_"+i.ToString()+"2"] = stageCoinTable[stageName+"2"];
			saveJson["coin_"+i.ToString()+"3"] = stageCoinTable[stageName+"3"];
		}
		JsonOut.outputFile("sozai/st/SaveData.json",saveJson);
	}

	public static void setStageScore(int id, int num) {
		// Convert.ToInt32 turns a missing entry (null) into 0, so the first positive score is
		// stored.
		if(num > Convert.ToInt32(stageScoreTable["id"+id]))
		{
			stageScoreTable["id"+id] = num;
		}
	}

	public static int getStageScore(int id) {
		return(Convert.ToInt32(stageScoreTable["id"+id]));
	}

	public static void setStageLove(int id, int num, int inputValue) {
		// The key joins id and num as text, so id 2 with num 3 gives "id23". A stored value of 0
		// or less is overwritten by anything, otherwise only a larger value replaces it.
		if(Convert.ToInt32(stageCoinTable["id"+id+num]) > 0)
		{
			if(inputValue > Convert.ToInt32(stageCoinTable["id"+id+num]))
			{
				stageCoinTable["id"+id+num] = inputValue;
			}
		}
		else
		{
			stageCoinTable["id"+id+num] = inputValue;
		}
	}

	public static void setItemGetAmount(int id, int num, int inputValue) { setStageLove(id, num, inputValue); }

	public static int getStageLove(int id, int num) {
		return(Convert.ToInt32(stageCoinTable["id"+id+num]));
	}

	public static void UnlockStage(int nowStageId ,int stageNum) {
		// A stage unlocks only when the newest unlocked stage is cleared and a later stage exists.
		// For example, with unlockStageNum 2, stageNum 5 and nowStageId 1, the entries id2 and
		// id20 to id23 are zeroed and the count becomes 3. Replaying stage 0 changes nothing.
		if(nowStageId+1 == unlockStageNum && nowStageId+1 < stageNum)
		{
			stageScoreTable["id"+unlockStageNum] = 0;
			// String concatenation runs left to right, so "id"+2+0 gives "id20" and not a numeric
			// sum.
			stageCoinTable["id"+unlockStageNum+0] = 0;
			stageCoinTable["id"+unlockStageNum+1] = 0;
			stageCoinTable["id"+unlockStageNum+2] = 0;
			stageCoinTable["id"+unlockStageNum+3] = 0;
			unlockStageNum++;
		}
	}
}
