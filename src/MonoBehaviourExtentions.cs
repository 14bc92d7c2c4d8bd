/*
 * BeginCoroutine starts the routine on the MonoBehaviour found in the routine's Current value, and
 * logs and returns null when Current is not one. BeginCoroutineWait yields that start, so it can
 * be used inside another coroutine.
 */
using UnityEngine;
using System.Collections;

public static class MonoBehaviourExtentions {

	public static Coroutine BeginCoroutine(this MonoBehaviour monoBehaviour, IEnumerator routine)
	{
		MonoBehaviour mono = routine.Current as MonoBehaviour;
		if (mono == null) {
			AppDebug.Log("Coroutine can not start!");
			return null;
		}
		return mono.StartCoroutine(routine);
	}
	
	public static IEnumerator BeginCoroutineWait(this MonoBehaviour monoBehaviour, IEnumerator routine)
	{
		yield return BeginCoroutine(monoBehaviour, routine);
	}
}
