// Test-only: starts each test from a clean engine and builds its objects the way a loaded scene is built.
using System;
using UnityEngine;

public abstract class GameTest
{
	protected GameTest()
	{
		Engine.Reset();
	}

	// Builds the objects as a scene (roots of an earlier one go, unless kept): they wake, wired, after the builder returns; then one frame runs.
	protected static void Scene(Action build)
	{
		string name = "test_scene_" + Time.frameCount;
		Application.RegisterScene(name, build);
		Application.LoadLevel(name);
		Engine.Frame();
	}

	protected static T Make<T>(string name, Transform parent = null) where T : Component
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		return go.AddComponent<T>();
	}
}
