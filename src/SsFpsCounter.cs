/*
 * Shows the frames per second on screen, recomputed every half second as the frames counted
 * divided by the real time elapsed.
 */
using UnityEngine;

public class SsFpsCounter : MonoBehaviour
{
	public void Start() {
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
	}

	public void OnGUI() {
		GUILayout.Label("" + fps.ToString("f2"));
	}

	public void Update() {
		++frames;
		float timeNow = Time.realtimeSinceStartup;
		if (timeNow > lastInterval + updateInterval) {
			// For example, 31 frames over 0.52 seconds gives about 59.62.
			fps = frames / (float)(timeNow - lastInterval);
			frames=0;
			lastInterval = timeNow;
		}
	}

	private double lastInterval;
	private int frames = 0;
	private float fps;
	private float updateInterval = 0.5f;
}
