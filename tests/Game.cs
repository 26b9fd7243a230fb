// Test helper: a fresh stand-in world and data folder per test, booted through the host's own code.
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each Game boots the game into its own data folder. The assembly attribute above runs tests one
/// at a time, because the host keeps static state that every Game shares, such as Engine's log and
/// SelectMatchPlayManager's settings.
/// </summary>
public class Game
{
	/// <summary>
	/// The data folder of this run. Passing it to a new Game boots again over the same saved
	/// settings, which is how the language and angle tests check what was kept.
	/// </summary>
	public readonly string Data;

	public Game(string data = null)
	{
		// With no folder given, a GUID in the temp path gives each test its own folder, so saved
		// settings never carry over between tests.
		Data = data ?? Path.Combine(Path.GetTempPath(), "putting-test-" + Guid.NewGuid().ToString("N"));
		Engine.Output = null;
		Player.Boot(Data);
	}

	/// <summary>A host command; fails on an answer that reports a missing handler or object.</summary>
	public string Do(string command)
	{
		string answer = Player.Command(command);
		// The test fails with the answer as its message when the answer starts with "no active" or
		// "unknown". A null answer passes.
		Assert.False(answer != null && (answer.StartsWith("no active") || answer.StartsWith("unknown")), answer);
		return answer;
	}
	public void Call(string handler) { Do("call " + handler); }
	public void Call(string handler, int arg) { Do("call " + handler + " " + arg); }
	/// <summary>
	/// Game time moves only through this call, so every wait in the tests is in game seconds, not
	/// real time.
	/// </summary>
	public void Wait(float seconds) { Engine.Run(seconds); }

	public GameObject Find(string path) { return GameObject.Find(path); }
	public string Text(string path)
	{
		GameObject g = GameObject.Find(path);
		// Failing here with the path gives a clearer message than the null reference on the next
		// line when the object is missing or inactive.
		Assert.True(g != null, "no active " + path);
		return g.GetComponent<Text>().text;
	}
	/// <summary>
	/// GameObject.Find finds only active objects, so Active is false both for an inactive object
	/// and for one that does not exist.
	/// </summary>
	public bool Active(string path) { return GameObject.Find(path) != null; }
	public string Sprite(string path) { return GameObject.Find(path).GetComponent<Image>().sprite.name; }
	public T Script<T>() where T : Component { return UnityEngine.Object.FindObjectOfType<T>(); }
	/// <summary>
	/// Logged and Count search every line logged since the last ClearLog.
	/// </summary>
	public bool Logged(string part) { return Engine.Lines.Any(l => l.Contains(part)); }
	public int Count(string part) { return Engine.Lines.Count(l => l.Contains(part)); }
	public void ClearLog() { Engine.Lines.Clear(); }
	public void NoErrors() { Assert.Empty(Engine.Errors); }
}
