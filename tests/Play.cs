using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A run of the game as the example starts it, on a new data folder: prefs to start with, an
/// input script, what the run printed, and a restart on the same data.
/// </summary>
public sealed class Play : IDisposable
{
	public readonly string Data = Path.Combine(Path.GetTempPath(), "pottery-test-" + Guid.NewGuid().ToString("N"));
	public readonly StringBuilder Log = new StringBuilder();
	public Runner Runner { get; private set; }

	public Play(params (string key, object value)[] prefs)
	{
		Directory.CreateDirectory(Data);
		Dictionary<string, object> ints = prefs.Where(p => p.value is int).ToDictionary(p => p.key, p => p.value);
		Dictionary<string, object> strings = prefs.Where(p => p.value is string).ToDictionary(p => p.key, p => p.value);
		File.WriteAllText(Path.Combine(Data, "PlayerPrefs.json"), JsonSerializer.Serialize(new { ints, floats = new Dictionary<string, float>(), strings }));
		Start();
	}

	public void Start(params string[] options)
	{
		Engine.Output = line => Log.AppendLine(line);
		GameCenterObject.achievements.Clear();
		GameCenterObject.highscores.Clear();
		Billing.Reset();
		Prime31.FacebookAndroid.logout();
		Runner = new Runner(new Settings(new[] { "--data", Data }.Concat(options).ToArray()));
		Do("wait 1.5");
	}

	/// <summary>Runs script lines (';' or new lines between commands).</summary>
	public Play Do(string script)
	{
		foreach (string line in script.Split('\n', ';')) Runner.Execute(line);
		return this;
	}

	/// <summary>A pot as SaveGame keeps it, to start a run with.</summary>
	public static string Xml(DzbanekSave pot)
	{
		StringWriter xml = new StringWriter();
		new System.Xml.Serialization.XmlSerializer(typeof(DzbanekSave)).Serialize(xml, pot);
		return xml.ToString();
	}

	public string Show() { return Runner.Show(); }
	public string Line(string head) { return Show().Split('\n').FirstOrDefault(l => l.StartsWith(head + " ")) ?? ""; }
	public string[] Buttons() { return Line("buttons").Split(' ').Skip(1).ToArray(); }
	public string Menu() { return Line("menu").Substring(5); }
	public float[] Radii() { string p = Line("pot"); return p.Substring(p.IndexOf("radii") + 6).Split(' ').Select(float.Parse).ToArray(); }
	public float Height() { string[] w = Line("pot").Split(' '); return float.Parse(w[2]); }

	public void Restart(params string[] options)
	{
		Runner.End();
		Start(options);
	}

	public void Dispose()
	{
		Runner.End();
		Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
		Directory.Delete(Data, true);
	}
}
