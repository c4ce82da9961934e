using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One start of the game as the Player does it: its own load context (the game keeps its state in
/// statics), a PlayerPrefs file, seed 1, and the Player's commands read one a line. A step may be an
/// Action, run when the Player asks for its next line: it can call into the game or add commands.
/// </summary>
public sealed class GameRun
{
	public readonly string prefsPath;
	readonly AssemblyLoadContext context = new GameContext();
	readonly LinkedList<object> steps = new LinkedList<object>();
	readonly StringWriter output = new StringWriter();

	public GameRun(string prefsPath = null)
	{
		this.prefsPath = prefsPath ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid() + ".prefs");
	}

	/// <summary>
	/// What the Player printed so far.
	/// </summary>
	public string Output { get { return output.ToString(); } }

	/// <summary>
	/// Runs the Player over the steps until they end, and returns what it printed.
	/// </summary>
	public string Play(params object[] commands)
	{
		foreach(object step in commands)
			steps.AddLast(step);
		TextReader stdin = Console.In;
		TextWriter stdout = Console.Out;
		Console.SetIn(new StepReader(this));
		Console.SetOut(output);
		try
		{
			Type program = context.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, "Player.dll")).GetType("Program");
			program.GetMethod("Main").Invoke(null, new object[] { new[] { "--prefs", prefsPath, "--seed", "1" } });
		}
		finally
		{
			Console.SetIn(stdin);
			Console.SetOut(stdout);
		}
		return Output;
	}

	/// <summary>
	/// Adds commands to run next, before the steps still waiting.
	/// </summary>
	public void Next(params object[] commands)
	{
		foreach(object step in commands.Reverse())
			steps.AddFirst(step);
	}

	/// <summary>
	/// A step that plays for that many seconds as a player would: every quarter second it looks at the
	/// screen and taps just under the lowest airborne bunny or carrot shown, to fly the player to it.
	/// </summary>
	public Action Catching(float seconds)
	{
		return () => {
			if(seconds <= 0)
				return;
			Next("wait 0.25", "screen", (Action)(() => {
				Match lowest = Screen().Select(line => Regex.Match(line, @"^stage (AirborneBunny\(Clone\)|TutorialBunny|BulletTimeCarrot\(Clone\)) \((-?\d+), (-?\d+)\)"))
					.Where(match => match.Success).OrderBy(match => int.Parse(match.Groups[3].Value)).FirstOrDefault();
				Match marker = Screen().Select(line => Regex.Match(line, @"^tap here \((-?\d+), (-?\d+)\)")).FirstOrDefault(match => match.Success);
				Next(Catching(seconds - 0.25f));
				if(marker != null)
					Next("tap " + marker.Groups[1].Value + " " + marker.Groups[2].Value);
				else if(lowest != null)
					Next("tap " + lowest.Groups[2].Value + " " + Math.Max(int.Parse(lowest.Groups[3].Value) - 20, 5));
			}));
		};
	}

	/// <summary>
	/// Calls a static method of a class of the game, the engine or a plugin, as loaded in this run.
	/// </summary>
	public object Call(string typeName, string method, params object[] args)
	{
		return Type(typeName).GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
	}

	/// <summary>
	/// A class of the game, the engine or a plugin, as loaded in this run.
	/// </summary>
	public Type Type(string typeName)
	{
		return context.Assemblies.Select(assembly => assembly.GetType(typeName)).First(found => found != null);
	}

	/// <summary>
	/// The static instance of a class of the game in this run.
	/// </summary>
	public dynamic Instance(string className)
	{
		return Type(className).GetField("instance").GetValue(null);
	}

	/// <summary>
	/// The game's PlayerPrefs as the file keeps them.
	/// </summary>
	public Dictionary<string, int> Prefs()
	{
		return File.ReadAllLines(prefsPath).Select(line => line.Split('\t')).ToDictionary(parts => parts[0], parts => int.Parse(parts[1]));
	}

	/// <summary>
	/// The lines of the last "screen" picture.
	/// </summary>
	public string[] Screen()
	{
		string text = Output;
		int start = text.LastIndexOf("--- screen");
		return text.Substring(start).Split('\n').Skip(1).TakeWhile(line => line.TrimEnd() != "---").Select(line => line.TrimEnd()).ToArray();
	}

	/// <summary>
	/// Asserts that the run logged no error.
	/// </summary>
	public void AssertNoError()
	{
		Assert.DoesNotContain("ERROR", Output);
	}

	sealed class StepReader : TextReader
	{
		readonly GameRun run;

		public StepReader(GameRun run)
		{
			this.run = run;
		}

		public override string ReadLine()
		{
			while(run.steps.Count > 0)
			{
				object step = run.steps.First.Value;
				run.steps.RemoveFirst();
				if(step is Action)
					((Action)step)();
				else
					return (string)step;
			}
			return null;
		}
	}

	sealed class GameContext : AssemblyLoadContext
	{
		static readonly string[] own = { "UnityEngine", "Plugins", "Assembly-CSharp", "Player" };

		public GameContext() : base(true)
		{
		}

		protected override Assembly Load(AssemblyName name)
		{
			return own.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
		}
	}
}
