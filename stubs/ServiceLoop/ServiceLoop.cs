/*
 * Stands in for the later call-back of the outside SDKs (Facebook, Calbevia, Unibill, ads, Google
 * Play): each stand-in hands its callback here, and it runs on the engine's frame loop next frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class ServiceLoop : MonoBehaviour
{
	static ServiceLoop runner;
	readonly List<Action> pending = new List<Action>();

	public static void Later(Action action)
	{
		if (runner == null) {
			GameObject go = new GameObject("ServiceLoop");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<ServiceLoop>();
		}
		runner.pending.Add(action);
	}

	void Update()
	{
		Action[] due = pending.ToArray();
		pending.Clear();
		foreach (Action action in due) {
			action();
		}
	}
}
