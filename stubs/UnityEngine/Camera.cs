// Stand-in for the game engine's Camera. Nothing is drawn: Render does nothing. Camera.main is the
// first enabled, active camera tagged "MainCamera"; screen points map through the camera's viewport
// rectangle on the 640 x 960 screen (or on its target texture).
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4,
	}

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor;
		public int cullingMask = -1;
		public bool orthographic;
		public float depth;

		public static Camera main {
			get {
				return Engine.objects.Where(o => !o.destroyed && o.activeInHierarchy && o.tag == "MainCamera")
					.SelectMany(o => o.GetComponents<Camera>()).FirstOrDefault(c => c.enabled);
			}
		}

		public static Camera mainCamera {
			get { return main; }
		}

		public void Render()
		{
		}

		// The pixel area the viewport rectangle covers on the screen or the target texture.
		Rect pixelRect {
			get {
				float w = targetTexture != null ? targetTexture.width : Screen.width;
				float h = targetTexture != null ? targetTexture.height : Screen.height;
				return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
			}
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z);
		}

		// From the screen point, straight ahead along the camera's z axis.
		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(new Vector3(position.x, position.y, transform.position.z), new Vector3(0f, 0f, 1f));
		}
	}
}
