/*
 * Holds a row-major color array with its size, taken from given pixels or from a texture, and
 * reads single pixels with coordinates clamped to the edges.
 */
using UnityEngine;

public class BitmapData {

	public int height;
	public int width;
	private Color[] pixels;

	public BitmapData(Color[] _pixels, int _width, int _height) {
		height = _height;
		width = _width;
		pixels = _pixels;
	}

	public BitmapData(Texture2D texture) {
		height = texture.height;
		width = texture.width;
		pixels = texture.GetPixels();
	}

	/// <summary>
	/// Gets the pixel color, clamping the coordinates to the bitmap
	/// </summary>
	public Color getPixelColor(int x, int y) {
		if (x >= width) {
			x = width - 1;
		}
		if (y >= height) {
			y = height - 1;
		}
		if (x < 0) {
			x = 0;
		}
		if (y < 0) {
			y = 0;
		}
		// The array is row-major, so with width 4 the pixel (2,1) is element 6.
		return pixels[y * width + x];
	}
}
