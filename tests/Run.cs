using System;
using System.IO;
using UnityEngine;
using Xunit;

// One scene at a time: the engine stand-in and the game's events are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game from the start, as the host builds it, in a fresh data folder; Next starts the
/// game again on the same data. Do feeds typed commands and returns what they printed.
/// </summary>
public class Run : IDisposable {
	public Scene scene;
	public string dir;
	StringWriter output = new StringWriter();

	public Run(string _dir = null) {
		dir = _dir ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
		Engine.Out = output;
		scene = new Scene(dir);
	}

	public string Printed { get { return output.ToString(); } }

	public string Do(params string[] _commands) {
		int start = output.GetStringBuilder().Length;
		foreach (string c in _commands) scene.Command(c);
		return output.ToString().Substring(start);
	}

	public Run Next() {
		Dispose();
		return new Run(dir);
	}

	public T Get<T>() where T : Component {
		return scene.Get<T>();
	}

	public StorageManager Saved { get { return scene.Get<StorageManager>(); } }

	public void Dispose() {
		scene.Dispose();
		Engine.Out = Console.Out;
	}
}
