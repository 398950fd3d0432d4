using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Base of the tests: every test starts on an empty engine with its own persistent data folder.
public abstract class EngineTest : IDisposable
{
	protected readonly string DataFolder;

	protected EngineTest()
	{
		DataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataFolder);
		System.Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataFolder);
		PlayerLoop.Reset();
	}

	protected static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			PlayerLoop.Step(0.02f);
	}

	public void Dispose()
	{
		PlayerLoop.Reset();
		try { Directory.Delete(DataFolder, true); } catch (IOException) { }
	}
}
