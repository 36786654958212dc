using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Xunit;

/// <summary>One test per job the program does, each going through the program's own calls.</summary>
[Collection("Game")]
public class JobTests
{
	readonly GameFixture game;
	public JobTests(GameFixture game) { this.game = game; }

	// AppMain's read of Setting.json, with its (int)/(bool) token casts.
	static Tuple<int, int, bool, bool> ReadSettingAsAppMain()
	{
		var json = new JsonLoader("sozai/st/Setting.json", true).GetJson();
		Assert.NotNull(json);
		return Tuple.Create((int)json["screenMode"], (int)json["qualityMode"], (bool)json["aspectFlag"], (bool)json["vSyncFlag"]);
	}

	[Fact]
	public void FirstStartWritesDefaultSettingsThatReadBack()
	{
		File.Delete("sozai/st/Setting.cnf");
		var jsonData = new JsonLoader("sozai/st/Setting.json", true);
		Assert.Null(jsonData.GetContainer());

		// AppMain.Main with no file: defaults 3, 1, false, true applied, then written out.
		ScreenInfo.Resize(3);
		ScreenInfo.ChangeViewMode(false);
		ScreenInfo.vSyncFlag = true;
		ScreenInfo.qualityMode = 1;
		if (jsonData.GetContainer() == null)
			settingData.settingDataAdd();

		Assert.Equal(Tuple.Create(3, 1, false, true), ReadSettingAsAppMain());
	}

	[Fact]
	public void OptionsSaveIsReadAtNextStart()
	{
		// Scene_startMenuOption.goNext with screen 0, 16:9 on, quality 2.
		ScreenInfo.viewMode = 0;
		ScreenInfo.ChangeViewMode(true);
		ScreenInfo.qualityMode = 2;
		settingData.settingDataAdd();

		Assert.Equal(Tuple.Create(0, 2, true, ScreenInfo.vSyncFlag), ReadSettingAsAppMain());

		// The writer escapes what would break its single-quoted JSON.
		var data = new System.Collections.Hashtable();
		data["path"] = @"C:\game's\sozai";
		JsonOut.outputFile("sozai/st/Setting.json", data);
		Assert.Equal(@"C:\game's\sozai", (string)new JsonLoader("sozai/st/Setting.json", true).GetJson()["path"]);
	}

	[Fact]
	public void SceneOneModelsHaveTheFramesTheScenesDrawAndTheirTextures()
	{
		// The fixture loaded scene 1 through DataLoader.StageModelLoad(1, ...), which parses each
		// model from "sozai/" + name on GraphicsSet's pool thread; no GL is involved until
		// GraphicsSceneLoad. Highest frame index the scenes draw from each sheet, plus one:
		int[] framesNeeded = { 1, 14, 7, 9, 6, 6, 4, 5, 3, 8, 9, 10 };
		for (int i = 0; i < framesNeeded.Length; i++)
		{
			string name = "mm_" + (i + 1).ToString("D3");
			Assert.True(GraphicsSet.GetCode(name) != null, name + " was not loaded");
			var sheet = GraphicsSet.GetGraphicsData(name);
			Assert.True(sheet.frame_uv.Length >= framesNeeded[i], name + " has " + sheet.frame_uv.Length + " frames");
			Assert.Equal(name, sheet.mqoname);
			AssertTexturesExist(name, sheet.tex_name_str);
		}
		Assert.True(GraphicsSet.GetCode("ms_001") != null, "ms_001 was not loaded");
		var model = GraphicsSet.PushMqoData("ms_001");
		Assert.Equal("ms_001", model.mqoname);
		Assert.True(model.vertex_pos_no.Length > 0 && model.vertex_pos_no.All(n => n > 0));
		AssertTexturesExist("ms_001", model.tex_name_str);
	}

	static void AssertTexturesExist(string model, string[] textures)
	{
		Assert.NotEmpty(textures);
		foreach (var tex in textures)
		{
			Assert.False(string.IsNullOrEmpty(tex), model + " has a material without a texture");
			Assert.True(Mco.LoadMocoData(GameConfig.SOZAI_DIR + tex, false, true) != null, model + " names missing " + tex);
		}
	}

	static T Field<T>(object o, string name)
	{
		return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
	}

	[Fact]
	public void StageLoopPlacesItemsAtTheirFramesAndACatchAddsTheKindsScore()
	{
		GameData.speedButtonType = 0;
		SceneObject.ChangeScene(GameConfig.SCENE_STAGE, true);
		var stage = SceneObject.stage_g;
		var setFrame = new JsonLoader("sozai/st/GameSetting.json").GetContainer()["setFrame"][0];
		var frames = setFrame.Select(e => (int)e["frame"]).Where(f => f >= 0).ToArray();
		Assert.Equal(40, frames[0]);

		int score = 0, updates = 0;
		while (score == 0 && updates++ < 3000)
		{
			stage.update();
			int stageFrame = Field<int>(stage, "now_stageLength");
			var items = Field<ItemObj[]>(stage, "itemObj");
			// Until the first item reaches the player, exactly the entries of past frames are live.
			if (stageFrame <= 500)
				Assert.Equal(frames.Count(f => f < stageFrame), items.Count(it => it.life_f));
			if (stageFrame == 41)
				Assert.Contains(items, it => it.life_f && it.pos.x == 0 && it.GetKind() == 0);
			score = Field<int>(stage, "totalScore");
		}
		// The frame-40 item (kind 0, x 0) meets the player standing at x 0.
		Assert.Equal(1000, score);
		Assert.Equal(1, Field<int[]>(stage, "getItemNumber")[0]);
	}

	[Fact]
	public void ResultsSaveKeepsBestScoreItemCountsAndUnlocksNextStage()
	{
		File.Delete("sozai/st/SaveData.cnf");
		ResetSaveState();
		GameSaveData.SaveDataLoad();
		int stageLength = (int)new JsonLoader("sozai/st/GameSetting.json").GetContainer()["stageLength"];

		SaveResultsAsStageEnd(stageLength, 1200, 3, 2, 1, 1);
		ResetSaveState();
		GameSaveData.SaveDataLoad();
		Assert.Equal(2, GameSaveData.unlockStageNum);
		Assert.Equal(1200, GameSaveData.getStageScore(0));
		Assert.Equal(new[] { 3, 2, 1, 1 }, Enumerable.Range(0, 4).Select(n => GameSaveData.getStageLove(0, n)));
		Assert.Equal(0, GameSaveData.getStageScore(1));

		SaveResultsAsStageEnd(stageLength, 800, 0, 0, 0, 0);
		ResetSaveState();
		GameSaveData.SaveDataLoad();
		Assert.Equal(1200, GameSaveData.getStageScore(0));
		Assert.Equal(2, GameSaveData.unlockStageNum);

		// M skips the results animation: the window shows whole and counts as opened.
		var window = new WindowObj();
		window.InitDisplay();
		window.Expand();
		Assert.True(window.IsOpened());
	}

	static void ResetSaveState()
	{
		GameSaveData.unlockStageNum = 1;
		GameSaveData.stageScoreTable = new System.Collections.Hashtable();
		GameSaveData.stageCoinTable = new System.Collections.Hashtable();
	}

	// Scene_stageEnd.init's save for stage 0 (speed type 0).
	static void SaveResultsAsStageEnd(int stageLength, int score, int item0, int item1, int item2, int item6)
	{
		GameSaveData.UnlockStage(0, stageLength);
		GameSaveData.setStageScore(0, score);
		GameSaveData.setItemGetAmount(0, 0, item0);
		GameSaveData.setItemGetAmount(0, 1, item1);
		GameSaveData.setItemGetAmount(0, 2, item2);
		GameSaveData.setItemGetAmount(0, 3, item6);
		GameSaveData.SaveDataSave();
	}

	[Fact]
	public void OggStubDecodesTheWholeFileToPcm()
	{
		string ogg = Path.Combine(game.RepoSozai, "test2.ogg");
		// Expected size from the file itself: last page's granule (samples) x channels x 2 bytes.
		byte[] file = File.ReadAllBytes(ogg);
		int channels = file[IndexOf(file, "\u0001vorbis", 0) + 11];
		int lastPage = 0;
		for (int p = 0; (p = IndexOf(file, "OggS", p)) >= 0; p++) lastPage = p;
		long samples = BitConverter.ToInt64(file, lastPage + 6);
		Assert.Equal(2, channels);

		// AL_Sound's own declaration, resolved through RunnerGame.exe.config's dllmap.
		var loadOgg = typeof(AL_Sound).GetMethod("LoadOgg", BindingFlags.NonPublic | BindingFlags.Static);
		var args = new object[] { ogg, Marshal.AllocHGlobal(1) };
		try
		{
			Assert.Equal(samples * channels * 2, (int)loadOgg.Invoke(null, args));
		}
		finally { Marshal.FreeHGlobal((IntPtr)args[1]); }
	}

	static int IndexOf(byte[] data, string ascii, int from)
	{
		for (int i = from; i + ascii.Length <= data.Length; i++)
			if (Enumerable.Range(0, ascii.Length).All(k => data[i + k] == ascii[k])) return i;
		return -1;
	}
}
