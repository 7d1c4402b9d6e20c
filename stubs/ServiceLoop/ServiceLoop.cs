/*
 * Stands in for the later call-back of the outside SDKs (Facebook, Calbevia, Unibill, ads, Google
 * Play): each stand-in hands its callback here, and it runs on the engine's frame loop next frame.
 */
using System;
using UnityEngine;

internal static class ServiceLoop
{
	public static void Later(Action action)
	{
		Engine.Schedule(null, 0f, action);
	}
}
