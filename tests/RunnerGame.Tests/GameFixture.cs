using System;
using System.IO;
using System.Threading;
using Xunit;

// Every test touches process-wide state (working directory, the game's static tables), so all of
// them share this one collection and never run in parallel.
[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameFixture> { }

/// <summary>
/// A temporary working directory holding a copy of the repo's sozai/ files the game reads (no
/// Setting or SaveData file), with scene 1's data loaded as GameRoop does: Mco.PushProcess,
/// SetTrigValues, then DataLoader.StageModelLoad(1, ...) with the stage scene current.
/// </summary>
public sealed class GameFixture : IDisposable
{
	public readonly string RepoSozai;
	readonly string dir, oldCwd;

	public GameFixture()
	{
		// CodeBase, not Location, so a shadow-copying runner still finds the repo.
		var d = new DirectoryInfo(Path.GetDirectoryName(new Uri(typeof(GameFixture).Assembly.CodeBase).LocalPath));
		while (d != null && !Directory.Exists(Path.Combine(d.FullName, "sozai"))) d = d.Parent;
		if (d == null) throw new DirectoryNotFoundException("no sozai/ above the test assembly");
		RepoSozai = Path.Combine(d.FullName, "sozai");

		dir = Path.Combine(Path.GetTempPath(), "runnergame_tests_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(dir, "sozai", "st"));
		foreach (var f in Directory.GetFiles(RepoSozai, "m*_0*"))
			File.Copy(f, Path.Combine(dir, "sozai", Path.GetFileName(f)));
		File.Copy(Path.Combine(RepoSozai, "st", "GameSetting.cnf"), Path.Combine(dir, "sozai", "st", "GameSetting.cnf"));

		oldCwd = Directory.GetCurrentDirectory();
		Directory.SetCurrentDirectory(dir);

		try
		{
			Mco.PushProcess();
			GameProcess.SetTrigValues();
			SceneObject.SetScene(GameConfig.SCENE_STAGE, new Scene_stage());
			SceneObject.ChangeScene(GameConfig.SCENE_STAGE);
			var loaded = new ManualResetEvent(false);
			DataLoader.StageModelLoad(1, 0, new RegistFunc(o => loaded.Set()));
			if (!loaded.WaitOne(TimeSpan.FromSeconds(60)))
				throw new TimeoutException("scene 1 data did not load");
		}
		catch
		{
			Dispose();
			throw;
		}
	}

	public void Dispose()
	{
		Directory.SetCurrentDirectory(oldCwd);
		try { Directory.Delete(dir, true); } catch (IOException) { }
	}
}
