/*
 * Holds one private static version value, 1.01.
 */
using UnityEngine;

public static class BuildScript
{
	private static float BASE_VERSION = 1.01f;
}
