    using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AppMain : MonoBehaviour {
    //-----------------------------------------------
    //定義ここから
    //-----------------------------------------------
    //レイヤー
    public enum Layer {
        Default = 0,
    }
    //シーン
    public enum Scene {
        Init,
        Splash,
        Title,
        Area,
        GetNeko,
        Hunting,
        HuntingManager,
        Details,
        Collection,
        LineStampList,
        LineStampDetails,
        Prize,
        ItemSelect,
        CollectionArea,
    }


    //-----------------------------------------------
    //定義ここまで
    //-----------------------------------------------
    // Screen.widthは打ち出しを行う端末(バーチャルパッドやタッチパネル)に
    // よって変わるため、BASE_SCREEN_WIDTHとして定義
    public static int BASE_SCREEN_WIDTH = 640;
    // Screen.heightは打ち出しを行う端末(バーチャルパッドやタッチパネル)に
    // よって変わるため、BASE_SCREEN_HEIGHTとして定義
    public static int BASE_SCREEN_HEIGHT = 960;
    public static float BASE_BG_Z = 1000.0f;

    //ロールプレフェ用当たり判定普通
    public static float BASE_COLLIDER_Z = 500.0f;
    //ロールプレフェ用当たり判定ゲームオーバー
    public static float BASE_COLLIDER2_Z = 1000.0f;
    //ロールプレフェ用当たり判定タッチ
    public static float TOUCH_COLLIDER_Z = -100.0f;
    //ロールプレフェ用バー奥行き
    public static float TOP_Z = -1000.0f;

    // 黒帯の補正をしたあとの画面中央座標Offsetを格納
    public static Vector3 ADJ_POS = new Vector3(0.0f, 0.0f, 0.0f);

    //ゲーム全体で使用する変数
    private AppData appData;

    //シーン管理用
    public Scene scene;
    public bool isChange;
    public List<Scene> m_SceneStack;

    //生成したゲームパーツ格納用GameObject
    GameObject prefabObject;
    GameObject sceneObject;

    int m_LineStampListPageNum;
    int m_LineStampId;
    int m_CollectionAreaPageNum;
    int m_NekoId;
    int m_NekoSubId;

    AudioSource m_Bgm;
    bool m_BgmPlay;
    bool m_ThrowOfGetNeko;

    bool isFirst = true;
    int m_CurrentAreaOld = -1;

#region ハンティング予想表
    int m_CollectionAreaNum = 1;
    int characterId = 1;
	StageDatas m_StageDatas = new StageDatas();
#endregion

    //シングルトンインスタンスを保持
    static AppMain instance = null;
	
	//毎フレーム繰り返す
	//Update -> LateUpdate -> OnGUI
	//の順に呼び出されるため、複雑な処理を
	//行う前に配置物を整列させる処理を行いたいのであれば
	//LateUpdateで行う


    //初期化処理
    void Awake() {

        instance = this;

        // 端末のフレームレートを設定
        Application.targetFrameRate = 60;
        // フレームレートが時間経過(FPSの上昇やラグが発生した時など)変
        // 化しても一定の周期で物理演算を行うための設定
        // ※targetFrameRateが60の時は0.01666の周期で物理演算を行う設定
        Time.fixedDeltaTime = 1.0f / Application.targetFrameRate;

        m_Bgm = this.gameObject.GetComponent<AudioSource>();

        AppDebug.isEnableLog = Debug.isDebugBuild;

        if(Debug.isDebugBuild) {
            this.gameObject.AddComponent<AppDebug>();
        }

        appData = AppData.GetInstance();

        TextLoader textLoader = new TextLoader();
        appData.CatInfos = textLoader.ReadCsvFile<CatInfo>(CatInfo.FILE_NAME);
        appData.ItemInfos = textLoader.ReadCsvFile<ItemInfo>(ItemInfo.FILE_NAME);
        appData.AreaInfos = textLoader.ReadCsvFile<AreaInfo>(AreaInfo.FILE_NAME);
        appData.AccessoryInfos = textLoader.ReadCsvFile<AccessoryInfo>(AccessoryInfo.FILE_NAME);
        appData.LineStampInfos = textLoader.ReadCsvFile<LineStampInfo>(LineStampInfo.FILE_NAME);
        appData.JyarashiPreferences = textLoader.ReadCsvFile<JyarashiPreference>(JyarashiPreference.FILE_NAME);
        //トルフ
        appData.TrufInfos = textLoader.ReadCsvFile<TrufInfo>(TrufInfo.FILE_NAME);
        TrufInfo.SetUp();
        //ﾁｬﾚﾝｼﾞ
        appData.ChallengeInfos = textLoader.ReadCsvFile<ChallengeInfo>(ChallengeInfo.FILE_NAME);
        ChallengeInfo.SetUp();

        appData.LoadPlayerData();

#if UNITY_ANDROID
        appData.CustomPlugin = new AdsPlugin();
        appData.CustomPlugin.initIconAds_Android(Settings.ASTERISK_ANDROID_ID);
#endif
        
        //Vibrate初期化呼び出し
		VibrateScript.Initialize();
    }

    //初回呼び出し処理
    void Start()
    {
        m_SceneStack = new List<Scene>();

        // 存在する場合はクリアしておく
        foreach (Scene type in System.Enum.GetValues(typeof(Scene)))
        {
            Transform gobject = transform.Find(type.ToString());

            if(gobject != null)
                DestroyImmediate(gobject.gameObject);
        }

        AppAd.ShowAdmob();

        //シーンを変更
        if (Debug.isDebugBuild)
        {
            ChangeScene(Scene.Title);
        }
        else
        {
            ChangeScene(Scene.Splash);
        }
    }

    //毎フレーム呼び出し処理
    void Update() {

        //時間の管理
        appData.time.delta = Time.deltaTime * appData.time.scale;
        appData.time.elapsed += appData.time.delta;

        //ドラッグの操作
        appData.drag.phase = TouchPhase.Canceled;
        if (Input.touchCount > 0) {
            Touch touch = Input.GetTouch(0);
            appData.drag.phase = touch.phase;
            appData.drag.raw = touch.position;
        }
        switch (appData.drag.phase) {
        case TouchPhase.Began:      //タッチした瞬間
            appData.drag.point = Camera.main.ScreenToViewportPoint(appData.drag.raw);
            appData.drag.pos.x = (appData.drag.point.x - 0.5f) * BASE_SCREEN_WIDTH;
            appData.drag.pos.y = (appData.drag.point.y - 0.5f) * BASE_SCREEN_HEIGHT;
            appData.drag.begin = appData.drag.pos;
            appData.drag.delta = Vector2.zero;
            appData.drag.isPress = true;
            break;
        case TouchPhase.Moved:      //タッチを押し続けた状態
            appData.drag.last = appData.drag.pos;
            appData.drag.point = Camera.main.ScreenToViewportPoint(appData.drag.raw);
            appData.drag.pos.x = (appData.drag.point.x - 0.5f) * BASE_SCREEN_WIDTH;
            appData.drag.pos.y = (appData.drag.point.y - 0.5f) * BASE_SCREEN_HEIGHT;
            appData.drag.delta = appData.drag.pos - appData.drag.last;
            break;
        case TouchPhase.Canceled:   //タッチキャンセル
        case TouchPhase.Ended:      //タッチした指を離した瞬間
            appData.drag.delta = appData.drag.pos - appData.drag.last;
            appData.drag.last = appData.drag.pos;
            appData.drag.isPress = false;
            break;
        }

        //ミッションの更新チェック
        if(appData.playerData.lastDate.Date != System.DateTime.Now.Date)
        {
            for(int missionIndex = 0;missionIndex < appData.playerData.GetContribution().Length;missionIndex++)
            {
                appData.playerData.SetContribution(missionIndex,PlayerData.Status.none);
            }
            //デイリーボーナスリセット
            appData.playerData.DayliBonus = 1;
        }

        //プレイヤーデータに変更が加えられていたら、保存を行う
        if (appData.playerData.isDirty) {
            appData.SavePlayerData();
        }
    }

    // アプリケーション終了時に呼ばれる
    void OnApplicationQuit()
    {
        // 保存処理
        appData.SavePlayerData();
    }

    void OnApplicationPause(bool pause)
    {
        if(pause)
        {
            AppAd.HideAdmob();
            appData.SavePlayerData();
        }
        else
        {
            AppAd.ShowAdmob();
        }
    }

    //シーン管理用

    //現在のシーンを返す
    public Scene GetScene() {
        return this.scene;
    }
    //シーンを変更（シーンオブジェクトの破棄を行います）
    public void ChangeScene(Scene newScene) {
        if (!isChange) {
            isChange = true;
            StartCoroutine(ChangeSceneEx(newScene));
        }
    }
    IEnumerator ChangeSceneEx(Scene newScene) {

        if (!isFirst) {
            // FadeOut 0.5s
            FadeManager.GetInstance().SetColor(Settings.FADE_COLOR);
            FadeManager.GetInstance().FadeOut(Settings.FADE_TIME);
            while (FadeManager.GetInstance().IsFade()) {
                yield return null;
            }

            AppData.GetInstance().CustomPlugin.hideIconAd();

            switch (this.scene) {
            case Scene.Title:
                break;
            case Scene.Hunting:
				//引数でhuntingが持ってる配列を返却
                sceneObject.GetComponent<Hunting>().GetHuntingNekoId(ref m_NekoId, ref m_NekoSubId);
                m_CollectionAreaNum = appData.playerData.selectedArea;
                break;
            case Scene.Area:
                break;
            case Scene.LineStampList:
                m_LineStampListPageNum = sceneObject.GetComponent<LineStampList>().currentPageNum;
                m_LineStampId = sceneObject.GetComponent<LineStampList>().m_StampId;
                break;
            case Scene.Collection:
                characterId = sceneObject.GetComponent<Collection>().characterId;
                m_CollectionAreaNum = sceneObject.GetComponent<Collection>().areaId;
                break;
            case Scene.CollectionArea:
                m_CollectionAreaPageNum = sceneObject.GetComponent<CollectionArea>().m_PageNum;
                m_CollectionAreaNum = sceneObject.GetComponent<CollectionArea>().m_AreaId + 1;
                break;
            case Scene.GetNeko:
                break;
            case Scene.Details:
                break;
            case Scene.Prize:
                break;
            }
        } else {
            isFirst = false;
        }

        if (sceneObject != null) {
            //子供ごと破棄する
            Object.Destroy(sceneObject);
            while (sceneObject) {
                yield return null;
            }
            sceneObject = null;

            // 猫を捕まえていたら、一定の確率でインタースティシャルを入れる
            if (m_ThrowOfGetNeko && newScene == Scene.Hunting) {
                Debug.Log("実機なら1/5の確率で広告が出てます");
                var rand = Random.Range(0, 4);
                if (rand == 0) {
                    Debug.Log("　広告が出ました");
                    GameObject cutin = CutinAd.Load(this.gameObject, Vector3.zero);
                    cutin.GetComponent<CutinAd>().Show(false);
                    while (cutin != null) {
                        yield return null;
                    }
                }
                m_ThrowOfGetNeko = false;
            }

            // タイトルからハンティング以外へ遷移する時はインタースティシャルを入れる
            if (this.scene == Scene.Title && newScene != Scene.Hunting) {
                GameObject cutin = CutinAd.Load(this.gameObject, Vector3.zero);
                cutin.GetComponent<CutinAd>().Show(true);
                while (cutin != null) {
                    yield return null;
                }
            }
        }

        yield return null;
        yield return Resources.UnloadUnusedAssets();
        System.GC.Collect();
        appData.SavePlayerData();
        yield return null;

        //シーンの遷移
        this.scene = newScene;
        m_SceneStack.Add(newScene);
        switch (newScene) {
        case Scene.Splash:
            sceneObject = Splash.Load();
            break;
        case Scene.Title:
            if (m_BgmPlay) {
                m_Bgm.Stop();
                m_BgmPlay = false;
            }
            sceneObject = Title.Load();
            break;
        case Scene.Area:
            // 選択前のエリアを記録しておく
            m_CurrentAreaOld = AppData.GetInstance().playerData.selectedArea;
            sceneObject = Area.Load();
            break;
        case Scene.LineStampList:
            sceneObject = LineStampList.Load(m_LineStampListPageNum);
            break;
        case Scene.LineStampDetails:
            sceneObject = LineStampDetails.Load(m_LineStampId);
            break;
        case Scene.Collection:
            sceneObject = Collection.Load(m_CollectionAreaNum);
            break;
        case Scene.CollectionArea:
            sceneObject = CollectionArea.Load(m_CollectionAreaPageNum);
            break;
        case Scene.Hunting:
            if (!m_BgmPlay) {
                m_Bgm.Play();
                m_BgmPlay = true;
            }
            sceneObject = Hunting.Load(m_StageDatas, AppData.GetInstance().playerData.selectedArea != m_CurrentAreaOld);
            m_CurrentAreaOld = AppData.GetInstance().playerData.selectedArea;
            break;
        case Scene.Details:
            sceneObject = Details.Load(characterId);
            break;
        case Scene.GetNeko:
            m_ThrowOfGetNeko = true;
            sceneObject = GetNeko.Load(m_NekoId, m_NekoSubId);
            break;
        case Scene.Prize:
            sceneObject = Prize.Load(appData.playerData.selectedArea);
            break;
        case Scene.ItemSelect:
            sceneObject = ItemSelect.Load();
            break;
        }

        yield return null;
        isChange = false;
    }


    //インスタンスを返す
    public static AppMain GetInstance() {
        return instance;
    }
    //pathのプレハブを自身の子として生成して返します
    public static GameObject CorrectInstance(string path) {
        return instance.gameObject.Load(path, instance.gameObject);
    }
    //pathのテクスチャをResourcesから読み込みます（不要になったらResources.UnloadAssetで開放）
    public static Texture2D LoadAsset(string path) {
        return Resources.Load(path) as Texture2D;
    }

    public void ReturnScene()
    {
        // Activeのシーンを破棄
        AppMain.Scene newScene = Scene.Init;

        // 一つしかない場合
        if (m_SceneStack.Count == 1)
        {
            newScene = m_SceneStack[0];
        }

        // 残ってたら消してく
        if (m_SceneStack.Count > 0)
            m_SceneStack.RemoveAt(m_SceneStack.Count-1);

        // シーンがあれば
        if (m_SceneStack.Count > 0)
        {
            newScene = m_SceneStack[m_SceneStack.Count - 1];
            m_SceneStack.RemoveAt(m_SceneStack.Count-1);
        }

        ChangeScene (newScene);
    }

    public static void MemClean() {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
