// Test-only: starts each test as a new process would: a clean engine, and the game's statics as
// they were before any test ran.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

public abstract class GameTest
{
	static readonly List<(FieldInfo field, object value)> fresh = new List<(FieldInfo, object)>();

	[ModuleInitializer]
	internal static void KeepFreshStatics()
	{
		foreach (Type t in typeof(GameManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral && !f.IsInitOnly) fresh.Add((f, Copy(f.GetValue(null))));
	}

	static object Copy(object v) { return v is Array a ? a.Clone() : v is IList l ? Activator.CreateInstance(v.GetType(), l) : v; }

	protected GameTest()
	{
		Engine.Reset();
		foreach (var (field, value) in fresh) field.SetValue(null, Copy(value));
	}

	// Builds the objects as a scene (roots of an earlier one go, unless kept): they wake, wired, after the builder returns; then one frame runs.
	protected static void Scene(Action build)
	{
		string name = "test_scene_" + Time.frameCount;
		Application.RegisterScene(name, build);
		Application.LoadLevel(name);
		Engine.Frame();
	}

	// What the game writes to the console while it runs.
	protected static string Logged(Action run)
	{
		var log = new System.IO.StringWriter();
		System.IO.TextWriter console = Console.Out;
		Console.SetOut(log);
		try { run(); }
		finally { Console.SetOut(console); }
		return log.ToString();
	}

	protected static T Make<T>(string name, Transform parent = null) where T : Component
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		return go.AddComponent<T>();
	}
}
