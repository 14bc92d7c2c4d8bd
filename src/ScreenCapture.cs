/*
 * Renders the camera on this object into a shared 512×512 render texture and writes its lower-left
 * 341×512 area as a JPEG to the given path. Capture enables the component and starts a coroutine.
 * That coroutine adds a black backdrop camera, saves and swaps the camera's target, rect and
 * scale, waits a frame, renders and reads the pixels, encodes and writes the file, then restores
 * the camera over the next frames and disables itself.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class ScreenCapture : MonoBehaviour
{
	// 横幅
	private static int RENDER_WIDTH = 512;
	// 縦長
	private static int RENDER_HEIGHT = 512;
	// カメラの深さ
	private static int RENDER_DEPTH = 0;

	//保存するとき横陣
	private static int TEXTURE_WIDTH = 341;
	//保存するとき縦長
	private static int TEXTURE_HEIGHT = 512;

	/// <summary>
	/// 341/512 ≈ 0.666 of the width and the full height, so the camera draws only into the region
	/// that ReadPixels later reads.
	/// </summary>
	private static Rect VIEW_PORT = new Rect (0.0F,
										   0.0F,
										   (float)TEXTURE_WIDTH/(float)RENDER_WIDTH,
										   (float)TEXTURE_HEIGHT/(float)RENDER_HEIGHT);

	//キャプチャ用テクスチャ
	static RenderTexture	renderTexture = null;

	void Awake()
	{
		if (renderTexture == null) 
		{
			renderTexture = new RenderTexture (RENDER_WIDTH, RENDER_HEIGHT, RENDER_DEPTH);
		} 
		enabled = false;
	}
	// キャプチャ
	public void Capture( string path )
	{
		enabled = true;
		StartCoroutine( DoCapture( path ) );
	}

	IEnumerator DoCapture( string path )
	{
		// 背景画像を描画するカメラ
		Camera backdrop = new GameObject("Backdrop").AddComponent<Camera>();
		backdrop.clearFlags = CameraClearFlags.SolidColor;
		backdrop.backgroundColor = Color.black;
		// A culling mask of 0 renders no objects. At depth -100 this camera only clears the frame
		// to black before other cameras draw.
		backdrop.cullingMask = 0;
		backdrop.orthographic = true;
		backdrop.depth = -100;

		// 不要な情報です。（ただし元の値を取っておかないとカメラが生き残ったときに大変です）
		Vector3 cameraScale = transform.localScale;
		Rect cameraRect = camera.rect;
		RenderTexture targetTexture = camera.targetTexture;

		// このカメラの絵を保存する
		camera.targetTexture = renderTexture;
		transform.localScale = Vector3.one;
		camera.rect = VIEW_PORT;
		yield return null;

		// テクスチャを保持しておいて、レンダリング用テクスチャをアクティブに設定
		RenderTexture activeTexture = RenderTexture.active;
		// ReadPixels reads from RenderTexture.active, so this must be set before reading, and the
		// previous active texture is restored afterwards.
		RenderTexture.active = renderTexture;
		// カメラレンダリング
		camera.Render ();
		// レンダリング結果をテクスチャとして読み込む
		Texture2D texture2D = new Texture2D( TEXTURE_WIDTH, TEXTURE_HEIGHT );
		texture2D.ReadPixels( new Rect( 0, 0, TEXTURE_WIDTH, TEXTURE_HEIGHT ), 0, 0 );
		texture2D.Apply();

		// ここでJpgを保存するclassを新規作成
		JPGEncoder encoder =new JPGEncoder(texture2D.GetPixels(),TEXTURE_WIDTH, TEXTURE_HEIGHT,100);  //Unityで扱うTexture2DはJPEGのデータと互換性を持たないため、ここで一度変換。
		encoder.doEncoding();                       //スキャン対象のTextureを書く

		// 保存
		File.WriteAllBytes( path, encoder.GetBytes());
		// ここまで

		// テクスチャとアクティブに設定していたレンダリングデータを破棄
		Destroy( texture2D );
		RenderTexture.active = activeTexture;

		// 引き渡し終了を待つ
		yield return null;

		// キャプチャ用のbackdropを削除する
		Destroy( backdrop.gameObject );
		camera.targetTexture = targetTexture;
		transform.localScale = cameraScale;
		camera.rect = cameraRect;

		yield return null;

		enabled = false;
	}
}
