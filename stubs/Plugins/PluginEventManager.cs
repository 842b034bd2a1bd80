// Stand-in for the Prime31 plugins' event managers' shared part: the live manager that native results are handed to.
using System;
using UnityEngine;

public abstract class PluginEventManager<T> : MonoBehaviour where T : PluginEventManager<T>
{
	private static T s_instance;

	void Awake()
	{
		if (!s_instance)
			s_instance = (T)this;
	}

	void OnDestroy()
	{
		if (s_instance == this)
			s_instance = null;
	}

	// Hands a result to the live manager; without one the result is lost, as on a device.
	internal static void Send(Action<T> message)
	{
		if (!s_instance)
			s_instance = FindObjectOfType(typeof(T)) as T;
		if (!s_instance) {
			Debug.LogWarning(typeof(T).Name + ": no manager to receive the result");
			return;
		}
		message(s_instance);
	}
}
