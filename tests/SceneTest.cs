using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the program as Main does, drives it with the example's commands and reads what they print.
public abstract class SceneTest : IDisposable {
	readonly TextWriter console = Console.Out;
	readonly StringWriter output = new StringWriter();

	protected SceneTest() {
		// Redirected before Program.Start, so the start-up log can be checked.
		Console.SetOut(output);
		Program.Start();
	}

	public void Dispose() {
		Console.SetOut(console);
	}

	protected string Output { get { return output.ToString(); } }

	protected static void Run(params string[] lines) {
		foreach (string line in lines) {
			Program.Run(line);
		}
	}

	// What `show OBJECT MEMBER` prints after the " = ".
	protected string Show(string objectAndMember) {
		// Only what this show prints is read, not earlier output.
		int start = output.GetStringBuilder().Length;
		Program.Run("show " + objectAndMember);
		string shown = Output.Substring(start).Trim();
		return shown.Substring(shown.IndexOf(" = ") + 3);
	}

	protected float Number(string objectAndMember) {
		return float.Parse(Show(objectAndMember), CultureInfo.InvariantCulture);
	}

	protected static GameObject[] All(string name) {
		// Includes inactive objects, in the order they were made.
		return Array.FindAll(UnityEngine.Object.FindObjectsOfType<GameObject>(true), go => go.name == name);
	}

	// The width and height in the header of the PNG whose path the share printed.
	protected int[] SharedPictureSize() {
		string path = Array.Find(Output.Split('\n'), line => line.Trim().EndsWith(".png")).Trim();
		Assert.Contains("putExtra(EXTRA_STREAM, file://" + path + ")", Output);
		byte[] png = File.ReadAllBytes(path);
		// Bytes 16 to 23 hold the IHDR width and height, big-endian; only their low two bytes are
		// read, so 960 is 3 << 8 | 192.
		return new int[] { png[18] << 8 | png[19], png[22] << 8 | png[23] };
	}
}
