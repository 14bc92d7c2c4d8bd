/*
 * Draws an in-game debug overlay with Unity's immediate-mode GUI: a "Debug" window of toggles
 * shows or hides five info windows (time, memory, device, version, log) and can switch the
 * component off. Each frame, Update refreshes the text of enabled windows and OnGUI draws them,
 * writing each window's dragged rect back into its pos so the move is kept. Log writes to the
 * Unity console and also appends to a static list that the log window pages through, so logging
 * needs no instance.
 */
using UnityEngine;
using System.Collections.Generic;

//-----------------------------------------------
//ログ表示画面を提供します
//-----------------------------------------------
public class AppDebug : MonoBehaviour
{
    /// <summary>
    /// Multiplier that turns a byte count into megabytes, e.g. 2,097,152 bytes * UNIT_MB = 2.00.
    /// </summary>
    private const double UNIT_MB = 1.0 / (1024.0 * 1024.0);
    /// <summary>
    /// Number of log lines the log window shows at once; it also sets the scroll range.
    /// </summary>
    private const int MAX_LINE = 8;

    //-----------------------------------------------
    //クラス定義
    //-----------------------------------------------
    //WindowId
    /// <summary>
    /// These values are also the GUI window ids and drive the cascade offset in the base
    /// constructor, so each must be unique and must differ from button (6).
    /// </summary>
    public enum WindowId
    {
        time = 1,
        memory = 2,
        device = 3,
        version = 4,
        log = 5,
        button = 6,
    }
    
    //ウィンドウクラス
    public abstract class WindowBase {
        /// <summary>
        /// Reused buffer: windows clear it by setting Length to 0 rather than allocating a new
        /// builder each frame.
        /// </summary>
        public System.Text.StringBuilder text;  //表示用文字列
        public int id;                          //ウィンドウID
        public Rect pos;                        //ウィンドウ位置
        /// <summary>
        /// Left false by the constructor, so every window starts hidden until its toggle in the
        /// button window is switched on.
        /// </summary>
        public bool enabled;                    //有効フラグ
        public string title;                    //タイトル

        //コンストラクタ
        private WindowBase()
        {
        }
        public WindowBase(WindowId _id, string _title)
        {
            text = new System.Text.StringBuilder();
            id = (int)_id;
            title = _title;
            // Cascades windows down and right by id using integer division, e.g. id 2 on a
            // 960-pixel-high screen gives x 64, y 192 + 192 = 384; width and height of 0 let
            // GUILayout size the window to its content.
            pos.Set(id * 32,
                    Screen.height / 5 + id * (Screen.height / 10),
                    0, 0);
        }
        //更新
        public virtual void Update()
        {
        }
        //ウィンドウ表示
        public virtual void WinFunc(int _id)
        {
            GUILayout.Box(text.ToString(), new GUIStyle(GUI.skin.box)
                          { alignment = TextAnchor.UpperLeft, wordWrap = false });
            // Called after the content so that a drag anywhere in the window moves it.
            GUI.DragWindow();
        }
    }
    //時間
    public class TimeWindow : WindowBase
    {
        public TimeWindow()
            : base(WindowId.time, "Time")
        {
        }

        public override void Update()
        {
            // FPS is the instantaneous 1 / deltaTime of this frame, not an average, so it jumps
            // from frame to frame.
            text.Length = 0;

            text.AppendFormat("FPS : {0:0.000} / {1}  (Fixed : {2:0.0000})",
                              1.0f / Time.deltaTime,
                              Application.targetFrameRate,
                              Time.fixedDeltaTime).AppendLine();
            text.AppendFormat("Elapsed Time : {0:0.00} s", Time.realtimeSinceStartup).AppendLine();
            text.AppendFormat("Frame Count : {0}", Time.frameCount);
        }
    }


    //メモリ
    public class MemoryWindow : WindowBase
    {
        /// <summary>
        /// Peak values seen since the window was created; they are only updated while the window is
        /// enabled, because AppDebug.Update skips disabled windows.
        /// </summary>
        public uint memMax;
        public uint monoMax;

        public MemoryWindow()
            : base(WindowId.memory, "Memory")
        {
            memMax = 0;
            monoMax = 0;
        }

        public override void Update()
        {
            //メモリ確保量
            uint mem = UnityEngine.Profiler.GetTotalAllocatedMemory();
            uint mono = UnityEngine.Profiler.GetMonoUsedSize();
            if (memMax < mem)
                memMax = mem;
            if (monoMax < mono)
                monoMax = mono;
            text.Length = 0;

            // Shows current allocated memory against total reserved memory, with the peak in
            // brackets, all in MB.
            text.AppendFormat("Memory : {0:0.00} / {1:0.00}  (Max {2:0.00})",
                              mem * UNIT_MB,
                              UnityEngine.Profiler.GetTotalReservedMemory() * UNIT_MB,
                              memMax * UNIT_MB).AppendLine();
            text.AppendFormat("Mono : {0:0.00} / {1:0.00}  (Max {2:0.00})",
                              mono * UNIT_MB,
                              UnityEngine.Profiler.GetMonoHeapSize() * UNIT_MB,
                              monoMax * UNIT_MB);
        }
    }


    //デバイス
    public class DeviceWindow : WindowBase
    {
        public DeviceWindow()
            : base(WindowId.device, "Device")
        {
            // Device text is built once here and there is no Update override, so it never changes
            // after creation.
            text.AppendFormat("CPU : {0} ({1})",
                              SystemInfo.processorType,
                              SystemInfo.processorCount).AppendLine();
            text.AppendFormat("Graphics Device : {0}",
                              SystemInfo.graphicsDeviceName).AppendLine();
            text.AppendFormat("System Memory : {0} MB",
                              SystemInfo.systemMemorySize).AppendLine();
            text.AppendFormat("Graphics Memory : {0} MB",
                              SystemInfo.graphicsMemorySize).AppendLine();
            text.AppendFormat("Device Model : {0}",
                              SystemInfo.deviceModel).AppendLine();
            text.AppendFormat("Operating System : {0}",
                              SystemInfo.operatingSystem).AppendLine();
            text.AppendFormat("Vibration : {0}",
                              SystemInfo.supportsVibration ? "Yes" : "No").AppendLine();
            text.AppendFormat("Gyroscope : {0}",
                              SystemInfo.supportsGyroscope ? "Yes" : "No").AppendLine();
            text.AppendFormat("Location Service : {0}",
                              SystemInfo.supportsLocationService ? "Yes" : "No");
        }
    }
    //バージョン
    public class VersionWindow : WindowBase
    {
        public VersionWindow()
            : base(WindowId.version, "Version")
        {
            // Version text is fixed at construction; bundleVersion is a float, so {0:0.000} prints
            // 1.067 rather than the float's raw digits.
            text.AppendFormat("Bundle Identifier : {0}", AppInfo.bundleIdentifier).AppendLine();
            text.AppendFormat("Bundle Version Code : {0}", AppInfo.bundleVersionCode).AppendLine();
            text.AppendFormat("Bundle Version : {0:0.000}",AppInfo.bundleVersion).AppendLine();
            text.AppendFormat("Revision : {0}", AppInfo.revision).AppendLine();
            text.AppendFormat("Unity Version : {0}", Application.unityVersion);
        }
    }
    //ログ
    public class LogWindow : WindowBase
    {
        public int scrollPos;
        public int scrollMax;
        /// <summary>
        /// When true, Update pins the view to the newest lines and overrides any manual scrollbar
        /// position.
        /// </summary>
        public bool autoScroll;

        public LogWindow()
            : base(WindowId.log, "Log")
        {
            scrollPos = 0;
            scrollMax = 0;
            autoScroll = true;
            // Overrides the base cascade: the log window spans the screen width less 8-pixel
            // margins and starts two thirds of the way down.
            pos.Set(8, Screen.height - (Screen.height / 3), Screen.width - 16, 0);
        }

        public override void Update()
        {
            //ログ行数からスクロールバー最大値を計算
            scrollMax = (debugLogList.Count < MAX_LINE) ? 0 : debugLogList.Count - MAX_LINE;
            //オートスクロール
            if (autoScroll) {
                scrollPos = scrollMax;
            }
            //スクロールバー位置制限
            if (scrollPos < 0)
                scrollPos = 0;
            //文字列生成
            text.Length = 0;
            // Always emits MAX_LINE rows with MAX_LINE - 1 line breaks, padding with empty rows,
            // so the label height stays fixed however many entries exist.
            for (int i = 0; i < MAX_LINE; ++i) {
                int pos = scrollPos + i;
                // Guards reads past the end, which can happen when the list has been cleared but
                // scrollPos still holds an old value.
                if (pos < debugLogList.Count) {
                    text.Append( debugLogList[pos] );
                }
                if (i < MAX_LINE - 1)
                    text.AppendLine();
            }
        }

        public override void WinFunc(int _id)
        {
            GUIStyle style = new GUIStyle(GUI.skin.box)
                                { alignment = TextAnchor.UpperLeft, wordWrap = false };
            GUIContent content = new GUIContent(text.ToString());
            // The measured height is used for both the label and the scrollbar so the two stay the
            // same height.
            Vector2 size = style.CalcSize(content);

            GUILayout.BeginHorizontal();
            GUILayout.Label(content, style, GUILayout.Height(size.y));
            // Scrollbar runs from 0 to scrollMax with a thumb size of 1; the float result is
            // truncated to a whole line index.
            scrollPos = (int)GUILayout.VerticalScrollbar(scrollPos, 1, 0, scrollMax,
                                                         GUILayout.Height(size.y));
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Clear"))
                debugLogList.Clear();
            if (GUILayout.Button(autoScroll ? "Stop" : "Auto"))
                autoScroll = !autoScroll;
            GUILayout.EndHorizontal();

            GUI.DragWindow();
        }
    }
    //-----------------------------------------------
    //定義ここまで
    //-----------------------------------------------


    //シングルトンインスタンスを保持
    static AppDebug instance = null;

    [SerializeField]
    List<WindowBase> windowList = new List<WindowBase>();       //各種ウインドウ管理用Class
    /// <summary>
    /// Static so that Log can append from anywhere and the nested LogWindow can read it; entries
    /// are only removed by the Clear button.
    /// </summary>
    static List<string> debugLogList = new List<string>();      //ログを保持する文字列リスト
    /// <summary>
    /// Uses Screen.width at the moment the component is created, so it does not follow later screen
    /// size changes.
    /// </summary>
    Rect buttonWindowPos = new Rect( 8, 100, Screen.width - 16, 0);  //ボタンウインドウの位置を保持

    /// <summary>
    /// Gates Log; when false, messages reach neither the console nor the list.
    /// </summary>
    public static bool isEnableLog = true;                      //ログ表示のフラグ


    //初期化処理
    void Awake()
    {
        // GetInstance returns null until this Awake has run.
        instance = this;
    }

    void Start()
    {
        // Insertion order sets the order of the toggles in the button window.
        windowList.Add(new TimeWindow());
        windowList.Add(new MemoryWindow());
        windowList.Add(new DeviceWindow());
        windowList.Add(new VersionWindow());
        windowList.Add(new LogWindow());
    }

    //更新処理
    void Update()
    {
        foreach (WindowBase win in windowList) {
            if (win.enabled) {
                win.Update();
            }
        }
    }

    //画面表示処理
    void OnGUI()
    {
        foreach (WindowBase win in windowList) {
            if (win.enabled)
                win.pos = GUILayout.Window(win.id, win.pos, win.WinFunc, win.title, GUI.skin.window);
        }

        // The button window is drawn even when every info window is off, so they can be switched
        // back on.
        buttonWindowPos = GUILayout.Window( (int)WindowId.button, buttonWindowPos,
                                           (windowId) => {
            GUILayout.BeginHorizontal();
            foreach (WindowBase win in windowList) {
                win.enabled = GUILayout.Toggle(win.enabled, win.title);
            }
            if (GUILayout.Button("Close")) {
                // Disables this MonoBehaviour, which stops its Update and OnGUI; static Log calls
                // still record messages.
                enabled = false;
            }
            GUILayout.EndHorizontal();
            GUI.DragWindow();
        }, "Debug", GUI.skin.window);
    }



    //------------------------------------------------------
    //公開関数
    //------------------------------------------------------

    //ログ出力
    //  引数 : obj : 出力する文字列
    public static void Log(System.Object obj)
    {
        if(isEnableLog) {
            Debug.Log(obj);
            // string.Format turns a null obj into an empty string, so the list never holds null.
            debugLogList.Add(string.Format("{0}", obj));
        }
    }
    //インスタンスを返す
    public static AppDebug GetInstance()
    {
        return instance;
    }
}
