using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty engine and its own data folder.
public abstract class EngineTest : IDisposable {
	protected readonly string DataPath;
	protected readonly StringWriter Log = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected EngineTest() {
		EngineHost.Reset();
		DataPath = Path.Combine(Path.GetTempPath(), "gametests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataPath);
		Application.persistentDataPath = DataPath;
		Application.platform = RuntimePlatform.LinuxPlayer;
		Console.SetOut(Log);
	}

	public void Dispose() {
		EngineHost.Reset();
		Console.SetOut(console);
		try { Directory.Delete(DataPath, true); } catch (IOException) { }
	}
}
