using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Host;
using Server;
using UnityEngine;
using Xunit;

// One MoonSharp script and one stand-in engine per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program as host does (same content and scene builders, the server stand-in, a temp
/// save folder unless one is given), drives it with the host's commands and collects what it
/// prints. Each harness is a fresh start: the engine is reset and the game's static state put back
/// as a new process has it.
/// </summary>
public sealed class Harness : IDisposable
{
	private readonly TextWriter _out = Console.Out;
	private readonly TextWriter _error = Console.Error;
	private readonly GameServer _server;
	private readonly bool _ownsSaves;

	public readonly string SavePath;
	/// <summary>Standard output: Debug.Log and what the commands print.</summary>
	public readonly StringWriter Output = new StringWriter();
	/// <summary>Standard error: warnings, errors and exceptions.</summary>
	public readonly StringWriter Errors = new StringWriter();
	public readonly Commands Commands;

	public Harness(string savePath = null)
	{
		_ownsSaves = savePath == null;
		SavePath = savePath ?? Path.Combine(Path.GetTempPath(), "host-test-" + Guid.NewGuid().ToString("N"));
		Console.SetOut(Output);
		Console.SetError(Errors);
		EngineLoop.Reset();
		// The dialogue system's conversation, databases and Lua, as a new process has them.
		PixelCrushers.DialogueSystem.DialogueManager.Reset();
		FreshStatics();
		_server = Startup.Start(Startup.FindDataPath(), SavePath);
		Commands = new Commands(Output);
	}

	/// <summary>
	/// Runs the command lines in order; a line "lua CODE" runs CODE as a dialogue script would
	/// (the game's registered Lua functions), for jobs whose entry point is a script.
	/// </summary>
	public Harness Run(params string[] lines)
	{
		foreach (string line in lines)
		{
			if (line.StartsWith("lua "))
			{
				PixelCrushers.DialogueSystem.Lua.Run(line.Substring(4));
			}
			else
			{
				Commands.Run(line);
			}
		}
		return this;
	}

	public string Screen()
	{
		return Commands.ScreenText();
	}

	/// <summary>
	/// The exceptions and errors the game logged so far (empty when it ran clean).
	/// </summary>
	public string Faults()
	{
		var faults = new List<string>();
		foreach (string line in Errors.ToString().Split('\n'))
		{
			if (line.StartsWith("Exception:") || line.StartsWith("Error:"))
			{
				faults.Add(line.Trim());
			}
		}
		return string.Join("\n", faults);
	}

	public void Dispose()
	{
		_server.Stop();
		Console.SetOut(_out);
		Console.SetError(_error);
		if (_ownsSaves && Directory.Exists(SavePath))
		{
			Directory.Delete(SavePath, true);
		}
	}

	/// <summary>
	/// The game's static state as a new process has it: event subscribers and scene objects dropped,
	/// caches emptied, and the flags that make a manager initialise once per process cleared.
	/// </summary>
	private static void FreshStatics()
	{
		foreach (Type type in typeof(GameManager).Assembly.GetTypes())
		{
			if (type.ContainsGenericParameters)
			{
				continue;
			}
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (field.IsLiteral || field.IsInitOnly)
				{
					continue;
				}
				object value = field.GetValue(null);
				if (value is Delegate || value is UnityEngine.Object)
				{
					field.SetValue(null, null);
				}
				else if (value != null && !(value is string) && value.GetType().GetMethod("Clear", Type.EmptyTypes) != null && !value.GetType().IsArray)
				{
					value.GetType().GetMethod("Clear", Type.EmptyTypes).Invoke(value, null);
				}
			}
		}
		Set(typeof(LocalizationManager), "initialized", false);
		Set(typeof(AnomalyManager), "initialized", false);
		Set(typeof(AnomalyManager), "anomalyLookUp", null);
		Set(typeof(AnomalyManager), "anomalyComplete", true);
		Set(typeof(DiscoveryManager), "discoveryLookUp", null);
		Set(typeof(SoundManager), "soundLookup", null);
		Set(typeof(SoundManager), "wwiseInit", false);
		Set(typeof(PersistentFactory), "_prefabs", null);
		Set(typeof(GameManager), "_context", GameManager.GameContext.UNSTARTED);
		Set(typeof(GameManager), "_paused", false);
		Set(typeof(GameManager), "unpausedTimeScale", 1f);
		Set(typeof(InputController), "_input", InputController.InputDevice.MouseKeyboard);
		Set(typeof(InputController), "_cruiseOn", false);
		Set(typeof(InteractionManager), "currentInteraction", null);
		Set(typeof(InteractionManager), "interactionCoordinates", null);
		Set(typeof(InteractionManager), "logData", null);
	}

	private static void Set(Type type, string field, object value)
	{
		type.GetField(field, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, value);
	}
}
