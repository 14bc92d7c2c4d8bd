/*
 * Keeps the camera showing the 640:960 base aspect ratio by shrinking and centring its viewport
 * rect, leaving black bars on the spare axis; Start fits it once and Update refits whenever the
 * screen size changes.
 */
using UnityEngine;

// はみ出した部分に真っ黒の余白を追加する
[RequireComponent(typeof(Camera))]
public class CameraAspect : MonoBehaviour {

    // 基準となるアスペクト比(Game画面のPreviewで使用)
    private static float BASE_ASPECT = (float)AppMain.BASE_SCREEN_WIDTH / (float)AppMain.BASE_SCREEN_HEIGHT;

    /// <summary>
    /// Last screen size seen, kept to detect changes.
    /// </summary>
    private int width;
    private int height;

    void Start() {
        // 最初の幅と高さを記録しておく
        width = Screen.width;
        height = Screen.height;
        // 基準となるアスペクト比から、カメラのRectを決定する
        Resize();
    }

    /// <summary>
    /// Example: a 1080x2160 screen has aspect 0.5, below the base 0.667, so scale is 0.75 and the
    /// viewport becomes y 0.125 with height 0.75, giving bars above and below.
    /// </summary>
    void Update() {
        // 画面サイズが変更されていたら
        if (width != Screen.width || height != Screen.height) {
            // 幅と高さを記録しておく
            width = Screen.width;
            height = Screen.height;
            // 基準となるアスペクト比から、カメラのRectを決定する
            Resize();
        }
    }

    // 基準となるアスペクト比から、カメラのRectを決定する(とりあえずCameraに適用)
    void Resize() {
        // 現在のアスペクト比を求める
        float aspect = (float)width / (float)height;

        // 基準となるアスペクト比より縦に長いなら
        if (BASE_ASPECT > aspect) {
            // 基準のアスペクト比から、何パーセントの大きさ
            float scale = aspect / BASE_ASPECT;
            // Viewport Rectなので、Normalize(0.0f～1.0f)で調整
            camera.rect = new Rect(0.0f, (1.0f - scale) * 0.5f,  // 画面の中央
                                   1.0f, scale);                 // 縮小
        } else {
            // 基準のアスペクト比から、何パーセントの大きさ
            float scale = BASE_ASPECT / aspect;
            // Viewport Rectなので、Normalize(0.0f～1.0f)で調整
            camera.rect = new Rect((1.0f - scale) * 0.5f, 0.0f,  // 画面の中央
                                   scale, 1.0f);                 // 縮小
        }
    }
}
