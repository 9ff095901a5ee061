// Test helpers: start the game as play/ does, each start as a new process would (the statics as at launch),
// on a PlayerPrefs file of the tests' own, and read what the screen shows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
	public static readonly List<string> Output = new List<string>();
	/// <summary>
	/// The save lives in a temp folder named after the process id, so two test processes never
	/// share one. The folder is created when Game is first used.
	/// </summary>
	static readonly string Prefs = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "homelessdevil-tests-" + Environment.ProcessId)).FullName, "save.prefs");

	/// <summary> Ends the previous launch and launches the app as a new process would: fresh deletes the save first </summary>
	public static void Start(bool fresh)
	{
		// The previous launch is ended before its statics are reset, while the state it shuts down
		// with is still intact.
		Program.Quit();
		foreach (Assembly a in new[] { typeof(Host).Assembly, typeof(GameRuns).Assembly, typeof(Program).Assembly })
			foreach (Type t in a.GetTypes())
			{
				// Static fields of an open generic type cannot be set through reflection, so such
				// types are left alone.
				if (t.ContainsGenericParameters) continue;
				// Constants cannot be written. Readonly fields are left for RunTypeInitializer,
				// which puts their old objects back.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsLiteral) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
				if (t.TypeInitializer != null) RunTypeInitializer(t);
			}
		Output.Clear();
		Program.Start(Prefs, fresh, Output.Add);
		// The seed is set after Start so every test draws the same sequence from launch. A test
		// that needs another draw reseeds afterwards.
		UnityEngine.Random.InitState(1);
	}

	// On .NET 10 a type initializer invoked through reflection does not run again: its body is called from a dynamic
	// method; static readonly fields get their objects back (compiled code may hold them).
	static void RunTypeInitializer(Type t)
	{
		// Skipping visibility checks lets the method read and write private statics and call the
		// private type initializer.
		System.Reflection.Emit.DynamicMethod dm = new System.Reflection.Emit.DynamicMethod("init", null, Type.EmptyTypes, t.Module, true);
		System.Reflection.Emit.ILGenerator il = dm.GetILGenerator();
		List<FieldInfo> kept = new List<FieldInfo>();
		// Each readonly static gets a local of its own, numbered by its place in kept, and is
		// loaded before the initializer replaces it.
		foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			if (f.IsInitOnly) { il.DeclareLocal(f.FieldType); il.Emit(System.Reflection.Emit.OpCodes.Ldsfld, f); il.Emit(System.Reflection.Emit.OpCodes.Stloc, (short)kept.Count); kept.Add(f); }
		il.Emit(System.Reflection.Emit.OpCodes.Call, t.TypeInitializer);	// (values left on the stack across this call came back wrong: locals)
		// Each readonly field gets back the object it held before the initializer ran.
		for (int i = 0; i < kept.Count; i++) { il.Emit(System.Reflection.Emit.OpCodes.Ldloc, (short)i); il.Emit(System.Reflection.Emit.OpCodes.Stsfld, kept[i]); }
		il.Emit(System.Reflection.Emit.OpCodes.Ret);
		((Action)dm.CreateDelegate(typeof(Action)))();
	}

	/// <summary> A new user: the logo and the five prologue steps, GameRuns just loaded </summary>
	public static void NewUser()
	{
		Start(true);
		Host.Wait(4f);
		for (int i = 0; i < 5; i++)
		{
			Tap("m_btnNext");
			Host.Wait(2f);
		}
	}

	/// <summary> A new user, then GameRuns until the battle has begun </summary>
	public static void NewUserInBattle()
	{
		NewUser();
		Host.Wait(8f);
	}

	/// <summary> Quits and launches again on the same save </summary>
	public static void Restart()
	{
		Program.Quit();
		Start(false);
		Host.Wait(5f);
	}

	/// <summary> The text of the first active label whose path ends with the name, or null </summary>
	public static string Label(string name)
	{
		foreach (string line in Program.Screen())
		{
			// Every screen line is expected to hold ": ". Without it colon is -1 and Substring
			// throws.
			int colon = line.IndexOf(": ");
			string path = line.Substring(0, colon);
			if (path == name || path.EndsWith("/" + name)) return line.Substring(colon + 2);
		}
		return null;
	}

	public static void Tap(string name)
	{
		Assert.True(Host.Tap(name), "tap " + name);
	}

	/// <summary> Taps the button (a tab, the bag, the options) and lets its panel open </summary>
	public static void Open(string name)
	{
		Tap(name);
		Host.Wait(0.5f);
	}

	/// <summary> The first object (active only, or any) whose path ends with the name, or null </summary>
	public static GameObject Find(string name, bool activeOnly = true)
	{
		foreach (GameObject go in Host.Objects(activeOnly))
		{
			string p = Host.PathOf(go);
			if (p == name || p.EndsWith("/" + name)) return go;
		}
		return null;
	}

	/// <summary> Runs the game until done, at most s seconds of game time </summary>
	public static bool WaitFor(Func<bool> done, float s)
	{
		// This polls every 0.1 s of game time, so s is rounded up to a tenth. done is checked once
		// more after the loop, so a state reached on the last step still counts.
		for (float t = 0f; t < s && !done(); t += 0.1f) Host.Wait(0.1f);
		return done();
	}
}
