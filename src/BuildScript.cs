using UnityEngine;

public static class BuildScript
{
	/// <summary>
	/// Private and not read by the code shown here.
	/// </summary>
	private static float BASE_VERSION = 1.01f;
}
