/*
 * Drives one rare character through an appearance. ResetRareChara loads the area's sprites and
 * hides everything, and Show starts the character walking and makes it visible when the clock
 * matches that character's minute and hour. Each Update refreshes the frame delta and runs the
 * step function for the current state. For all but tsukikoala, Update then copies position onto
 * the sprite and onto the shadow with a per-character offset. From walk a character reaches wait
 * directly, through idle and a second walk, or through circus, and wait calls Hide, which returns
 * it to done. A catch is saved through CatData at most once per appearance.
 */
using System;
using UnityEngine;

// レアキャラのON/OFFとキャラ切り替え
public class RareChara : MonoBehaviour
{
    // 開始位置
    private static Vector3 INIT_POS_AKINA   = new Vector3(  400f, 120f, 1050f );        // アキナ様
    private static Vector3 INIT_POS_MOAI    = new Vector3(  400f, 130f, 1000f );        // モアイくん
    private static Vector3 INIT_POS_TAMATAMA= new Vector3(  400f, 110f,   -1f  );       // 玉玉くん
    private static Vector3 INIT_POS_KARASPY = new Vector3(  400f, 300f,-1000f  );       // からすぴー
    private static Vector3 INIT_POS_KOALA1  = new Vector3(  150f,   0f,-1005f  );       // 観覧車コアラ1
    private static Vector3 INIT_POS_KOALA2  = new Vector3( -150f,   0f,-10010f  );      // 観覧車コアラ2

    // アイドル時間
    private static float IDLE_TIME          = 5f;

    // 移動速度
    private static float SPEED_WALK         =100f;
    /// <summary>
    /// Passed to move.Start in FuncWalk: moaikun uses the slow speed only on its first leg toward x
    /// 0, and the characters without their own branch always walk slowly.
    /// </summary>
    private static float SPEED_SLOW_WALK    = 50f;  

    // 状態
    public enum State
    {
            /// <summary>
            /// No step function runs in done, so the character stays put until Show starts it
            /// again.
            /// </summary>
            done    = 0,    // 無効（次の出番まで休んでいる）
            walk    = 1,    // 歩行
            idle    = 2,    // アイドル
            circus  = 3,    // サーカス
            wait    = 4,    // 次回ログインまで待機
    };

    /// <summary>
    /// Step within the current state: the step functions use 0 for setup and then 16, 32 and 48 for
    /// the waits that follow, and SetState puts it back to 0.
    /// </summary>
    private int cond;                           // 状態内の条件
    public State state;                         // 状態
    /// <summary>
    /// Walk leg set up in FuncWalk step 0 and advanced by delta in step 16, whose returned value
    /// becomes position.
    /// </summary>
    private Neko.Move move = new Neko.Move();   // 移動用
    /// <summary>
    /// Update copies this to the sprite, and with an offset to the shadow, every frame for all
    /// characters but tsukikoala.
    /// </summary>
    public Vector3 position = INIT_POS_AKINA;   // 位置
    private float idleTime;                     // アイドル待ち時間

    public RareCharaSprite  ssSprite;           // 立ち絵
    public RareCharaSprite  koala;              // 観覧車コアラのサブ立ち絵
    public GameObject       shadow;             // 影

    /// <summary>
    /// Set true by Show when an appearance starts and cleared only by ResetRareChara, so after
    /// Hide, Show will not start the character again until a reset.
    /// </summary>
    public bool             isEnable;           // レアキャラがエリアに出現しているか
    /// <summary>
    /// Set true by Show together with isEnable, and set false by Hide.
    /// </summary>
    public bool             isRareView;         // レアキャラ探し！の処理専用

    public AppData          appData;            // アプリデータ
    /// <summary>
    /// Update refreshes this from appData before the step functions run, so move.Update advances by
    /// the current frame's time.
    /// </summary>
    private float           delta;              // 経過時間

    /// <summary>
    /// Keeps CatData.SaveCatData to one call per appearance; Show clears it when a new appearance
    /// starts.
    /// </summary>
    private bool            isInserted;         // 加算したかどうか

//------------------------------------------------------------------------------
    void    Awake( )
    {
        // Caches the shared AppData and an initial delta so both are set before the first Update.
        appData = AppData.GetInstance( );
        delta = appData.time.delta;
    }

    //--------------------------------------------------------------------------
    // エリアに合わせて初期化
    public void     ResetRareChara( int areaId )
    {
        // 立ち絵を初期化
        ssSprite.ResetRareCharaByAreaId( areaId );
        ssSprite.SetAnime( RareCharaSprite.AnimationType.wait, 0 );
        ssSprite.gameObject.SetActive( false );

        // 影を初期化
		shadow.gameObject.SetActive(false);

        // The state is assigned directly rather than through SetState, so cond keeps its old value
        // until Show calls SetState(walk).
        state = State.done;

        // 観覧車コアラのサブ立ち絵を初期化
        koala.ResetRareCharaByAreaId( areaId );
		koala.gameObject.SetActive(false);

        isEnable = false;
    }

    //--------------------------------------------------------------------------
    // 見せる
    public void     Show( )
    {
        // レアキャラごとに出現条件を満たすのか調べる
        switch( ( RareCharaSprite.RareId )ssSprite.rareCharaInfo.Id )
        {
        // アキナ様(スタート奥から出てくる)
        case RareCharaSprite.RareId.akina:
            // The clock is read at the moment of the call, so Show only starts a character if it
            // is called during that character's minute; e.g. at 7:00 akina qualifies, and at 7:30
            // moaikun does.
            if( DateTime.Now.Minute == 0 )
            {
                if( DateTime.Now.Hour == 6 || DateTime.Now.Hour == 7 || DateTime.Now.Hour == 8 || DateTime.Now.Hour == 9 || DateTime.Now.Hour == 17 || DateTime.Now.Hour == 18 || DateTime.Now.Hour == 19 || DateTime.Now.Hour == 20 )
                {
                    // This check keeps repeated calls within the same minute from restarting a
                    // character that is already out.
                    if( !isEnable )
                    {
                        // SetState zeroes cond, so FuncWalk begins at its setup step.
                        SetState( RareChara.State.walk );
                        position = INIT_POS_AKINA;
                        shadow.transform.localScale = new Vector3( 0.8f, 0.8f, 1.0f );
                        isEnable = true;
                        isRareView = true;
                        ssSprite.transform.localScale = new Vector3( 0.5f, 0.5f, 1.0f );
                        isInserted = false;
                    }
                }
            }
            break;
        // モアイくん(スタート奥から出てくる)
        case RareCharaSprite.RareId.moaikun:
            if( DateTime.Now.Minute == 30 )
            {
                if( DateTime.Now.Hour == 1 || DateTime.Now.Hour == 3 || DateTime.Now.Hour == 5 || DateTime.Now.Hour == 7 || DateTime.Now.Hour == 9 || DateTime.Now.Hour == 11 || DateTime.Now.Hour == 13 || DateTime.Now.Hour == 15 || DateTime.Now.Hour == 17 || DateTime.Now.Hour == 19 || DateTime.Now.Hour == 21 || DateTime.Now.Hour == 23 )
                {
                    if( !isEnable )
                    {
                        SetState( RareChara.State.walk );
                        position = INIT_POS_MOAI;
						shadow.transform.localScale = new Vector3(1.5f,1f,1);
                        isEnable = true;
                        isRareView = true;
                        ssSprite.transform.localScale = new Vector3( 0.75f, 0.75f, 1.0f );
                        isInserted = false;
                    }
                }
            }
            break;
        // 月コアラ(観覧車前を歩く)
        case RareCharaSprite.RareId.tsukikoala:
            if( DateTime.Now.Minute == 0 )
            {
                if( DateTime.Now.Hour == 20  ||
                    DateTime.Now.Hour == 22  ||
                    DateTime.Now.Hour == 0   ||
                    DateTime.Now.Hour == 2   ||
                    DateTime.Now.Hour == 4 )
                {
                    if( !isEnable )
                    {
                        // tsukikoala gets no position, because FuncWalk sends it straight to
                        // circus, and FuncCircus places both sprites itself.
                        SetState( RareChara.State.walk );
                        isEnable = true;
                        isRareView = true;
                        ssSprite.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
                        koala.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
                        isInserted = false;
                    }
                }
            }
            break;
        // からすぴー(スタート手前の左奥から出てくる)
        case RareCharaSprite.RareId.karaspy:
            if( DateTime.Now.Minute == 30 )
            {
                if( DateTime.Now.Hour == 16 || DateTime.Now.Hour == 17 )
                {
                    if( !isEnable )
                    {
                        SetState( RareChara.State.walk );
                        position = INIT_POS_KARASPY;
                        isEnable = true;
                        isRareView = true;
                        ssSprite.transform.localScale = new Vector3( 0.7f, 0.7f, 1.0f );
                        isInserted = false;
                    }
                }
            }
            break;
        // タマタマくん（証明書発行所から出てくる）
        case RareCharaSprite.RareId.tamatamakun:
            if( DateTime.Now.Minute == 45 )
            {
                if( DateTime.Now.Hour == 6 || DateTime.Now.Hour == 7 || DateTime.Now.Hour == 8 || DateTime.Now.Hour == 9 || DateTime.Now.Hour == 10 || DateTime.Now.Hour == 11 )
                {
                    if( !isEnable )
                    {
                        SetState( RareChara.State.walk );
                        position = INIT_POS_TAMATAMA;
                        isEnable = true;
                        isRareView = true;
                        ssSprite.transform.localScale = new Vector3( 0.6f, 0.6f, 1.0f );
                        isInserted = false;
                    }
                }
            }
            break;

        }

        //影
        shadow.gameObject.SetActive( isEnable );
        // tsukikoala's shadow stays hidden even while the character is enabled.
        if(ssSprite.rareCharaInfo.Id == (int)RareCharaSprite.RareId.tsukikoala)
        {
            shadow.gameObject.SetActive( false );
        }

        ssSprite.gameObject.SetActive( isEnable );

        // サブ立ち絵はレアキャラIDが月コアラの時だけ表示を有効にする
        koala.gameObject.SetActive( isEnable && ssSprite.rareCharaInfo.Id == (int)RareCharaSprite.RareId.tsukikoala );
    }

    //--------------------------------------------------------------------------
    // 隠す
    public void     Hide( )
    {
        isRareView = false;
        koala.gameObject.SetActive( false );
        ssSprite.gameObject.SetActive( false );
        shadow.gameObject.SetActive( false );

        // init
        SetState( RareChara.State.done );
    }

//------------------------------------------------------------------------------
    private void    Update( )
    {
        // 経過時間更新
        delta = appData.time.delta;

        // 状態に応じて更新関数を呼び出す
        if( state == State.walk     ) FuncWalk( );      // 歩行
        else if( state == State.idle     ) FuncIdle( );      // アイドル
        else if( state == State.circus   ) FuncCircus( );    // サーカス
        else if( state == State.wait     ) FuncWait( );      // 待機

        // 立ち絵の変わってる月コアラ以外は移動
        if( ssSprite.rareCharaInfo.Id != (int)RareCharaSprite.RareId.tsukikoala )
        {
            // 位置が変更されていたら反映
            ssSprite.transform.localPosition = position;

            // The shadow follows position with a per-character drop: akina at (400,120,1050) gets
            // her shadow at (400,90,1020), moaikun drops 50 in y and 30 in z, and the others share
            // position exactly.
            var pos = position;
            //少し下にずらす
            if(ssSprite.rareCharaInfo.Id == (int)RareCharaSprite.RareId.akina)
            {
                pos.y -= 30;
                pos.z -= 30;
            }
            else if(ssSprite.rareCharaInfo.Id == (int)RareCharaSprite.RareId.moaikun)
            {
                pos.y -= 50;
                pos.z -= 30;
            }
            shadow.transform.localPosition = pos;
        }
    }

//------------------------------------------------------------------------------
    // 歩行
    private void    FuncWalk( )
    {
        // Step 0 chooses this character's target and speed and starts move; step 16 follows move
        // until the leg ends and then picks the next state.
        switch( cond )
        {
        case 0:
            // 歩行開始
            {
                // Akina walks at normal speed to x 0 when she is right of centre, and to -400
                // otherwise; from 400 her first leg stops at 0 and idle follows, and her second
                // leg, starting from 0, goes on to -400.
                if( ssSprite.rareCharaInfo.Id == (int)RareCharaSprite.RareId.akina )
                {
                    move.start = position;
                    move.end.y = move.start.y;
                    ssSprite.SetAnime( RareCharaSprite.AnimationType.walk_01, 0 );
                    if( position.x > 0 )
                    {
                        move.end.x = 0;
                    }
                    else
                    {
                        move.end.x = -400;
                    }
                    move.Start( SPEED_WALK );
                    move.start.z = 1050;
                    move.end.z = 1050;
                }
                else if( ssSprite.rareCharaInfo.Id == (int)RareCharaSprite.RareId.moaikun )
                {
                    move.start = position;
                    move.end.y = move.start.y;
                    // Moaikun's first leg, from x 400, uses walk_02 at the slow speed; the leg
                    // after idle uses walk_01 at normal speed.
                    if( position.x > 0 )
                    {
                        move.end.x = 0;
                        ssSprite.SetAnime( RareCharaSprite.AnimationType.walk_02, 0 );
                        move.Start( SPEED_SLOW_WALK );
                    }
                    else
                    {
                        move.end.x = -400;
                        ssSprite.SetAnime( RareCharaSprite.AnimationType.walk_01, 0 );
                        move.Start( SPEED_WALK );
                    }
                    move.start.z = 1000;
                    move.end.z = 1000;
                    
                }
                else if( ssSprite.rareCharaInfo.Id != (int)RareCharaSprite.RareId.tsukikoala )
                {
                    // Characters other than akina, moaikun and tsukikoala walk once, slowly, to x
                    // -400 with no idle; karaspy keeps z at -1000 and the rest use 1050.
                    move.start = position;
                    move.end.x = -400;
                    move.end.y = move.start.y;
                    move.Start( SPEED_SLOW_WALK );
                    if( ssSprite.rareCharaInfo.Id == (int)RareCharaSprite.RareId.karaspy )
                    {
                        move.start.z= -1000;
                        move.end.z = -1000;
                    }else{
                        move.start.z= 1050;
                        move.end.z = 1050;
                    }
                }
                else
                {
                    // tsukikoala does not walk. The return keeps cond at the 0 that SetState set,
                    // rather than the 16 below, so FuncCircus runs its setup step.
                    SetState( State.circus );
                    return;
                }
                cond = 16;
            }
            break;
        case 16:
            // 移動終了待ち
            {
                // The value move.Update returns becomes the new position.
                position = move.Update( delta );
                //立ち絵が変わる場合は以下の処理が必要ない
                if( !move.isBusy )
                {
                    // Only akina and moaikun pause: a leg that ended at x 0 leads to idle, and one
                    // that ended at -400 leads to wait.
                    if( ssSprite.rareCharaInfo.Id == (int)RareCharaSprite.RareId.akina || ssSprite.rareCharaInfo.Id == (int)RareCharaSprite.RareId.moaikun )
                    {
                        if( move.end.x < 0 )
                        {
                            SetState( State.wait );
                        }
                        else
                        {
                            SetState( State.idle );
                        }
                    }
                    else
                    {
                        SetState( State.wait );
                    }
                }

                //立ち絵が変わらないレアキャラは、xが280になったらデータに加算する
                if( !isInserted && ssSprite.rareCharaInfo.Id != (int)RareCharaSprite.RareId.tsukikoala && position.x < 280 )
                {
                    // The catch is saved on the first frame that position.x is below 280, for
                    // example during akina's first leg from 400. The check also runs in the frame
                    // the leg ends, and tsukikoala is saved in FuncCircus instead.
                    CatData.SaveCatData( ssSprite.rareCharaInfo.Id, 1, CatData.Status.caught );
                    isInserted = true;
                }
            }
            break;
        default:
            break;
        }
    }

//------------------------------------------------------------------------------
    // アイドル
    private void    FuncIdle( )
    {
        // Plays three one-shot animations in order, look_01 to look_03 for akina or rest_01 to
        // rest_03 for moaikun, waiting for each to finish before walking again. FuncWalk sends no
        // other character here.
        switch( cond )
        {
        case 0:
            // アイドル
            {
                if( ssSprite.rareCharaInfo.Id == (int)RareCharaSprite.RareId.akina )
                {
                    ssSprite.SetAnime( RareCharaSprite.AnimationType.look_01, 1 );
                }
                else if( ssSprite.rareCharaInfo.Id == (int)RareCharaSprite.RareId.moaikun )
                {
                    ssSprite.SetAnime( RareCharaSprite.AnimationType.rest_01, 1 );
                }
                cond = 16;
            }
            break;
        case 16:
            {
                if( ssSprite.IsAnimationFinished( ) )
                {
                    if( ssSprite.rareCharaInfo.Id == (int)RareCharaSprite.RareId.akina )
                    {
                        ssSprite.SetAnime( RareCharaSprite.AnimationType.look_02, 1 );
                    }
                    else if( ssSprite.rareCharaInfo.Id == (int)RareCharaSprite.RareId.moaikun )
                    {
                        ssSprite.SetAnime( RareCharaSprite.AnimationType.rest_02, 1 );
                    }
                    cond = 32;
                }
            }
            break;
        case 32:
            {
                if( ssSprite.IsAnimationFinished( ) )
                {
                    if( ssSprite.rareCharaInfo.Id == (int)RareCharaSprite.RareId.akina )
                    {
                        ssSprite.SetAnime( RareCharaSprite.AnimationType.look_03, 1 );
                    }
                    else if( ssSprite.rareCharaInfo.Id == (int)RareCharaSprite.RareId.moaikun )
                    {
                        ssSprite.SetAnime( RareCharaSprite.AnimationType.rest_03, 1 );
                    }
                    cond = 48;
                }
            }
            break;
        case 48:
            {
                // SetState zeroes cond, so FuncWalk sets up a new leg from the current x, which is
                // now 0, and heads to -400.
                if( ssSprite.IsAnimationFinished( ) )
                {
                    // 歩行中にする
                    SetState( State.walk );
                }
            }
            break;
        default:
            break;
        }
    }

//------------------------------------------------------------------------------
    // サーカス
    private void    FuncCircus( )
    {
        // Step 0 shows the sub sprite and places both sprites. Step 16 waits until both first
        // animations finish, then saves the catch and starts the second pair. Step 32 moves to
        // wait once both have finished.
        switch( cond )
        {
        case 0:
            // 立ち絵のセット
            {
                koala.gameObject.SetActive( true );
                ssSprite.SetAnime( RareCharaSprite.AnimationType.right_01, 1 );
                koala.SetAnime( RareCharaSprite.AnimationType.left_01, 1 );
                // Update leaves sprite positions alone for tsukikoala, so these placements hold
                // for the whole scene.
                ssSprite.transform.localPosition    = INIT_POS_KOALA1;
                koala.transform.localPosition       = INIT_POS_KOALA2;
                cond = 16;
            }
            break;

        case 16:
            // モーション開始
            {
                if( ssSprite.IsAnimationFinished( ) && koala.IsAnimationFinished( ) )
                {
                    if( !isInserted )
                    {
                        CatData.SaveCatData( ssSprite.rareCharaInfo.Id, 1, CatData.Status.caught );
                        isInserted = true;
                    }

                    ssSprite.SetAnime( RareCharaSprite.AnimationType.right_02, 1 );
                    koala.SetAnime( RareCharaSprite.AnimationType.left_02, 1 );
                    cond = 32;
                }
            }
            break;

        case 32:
            {
                if( ssSprite.IsAnimationFinished( ) && koala.IsAnimationFinished( ) )
                {
                    // 終了
                    SetState( State.wait );
                }
            }
            break;

        default:
            break;
        }
    }

//------------------------------------------------------------------------------
    // 待機
    private void    FuncWait( )
    {
        // 終了後、見えなくする
        Hide();
    }

    //--------------------------------------------------------------------------
    // 状態切替
    private void    SetState( State state )
    {
        // Hide and every state change inside this class go through here except ResetRareChara;
        // zeroing cond makes the new state's function start at its setup step.
        this.state  = state;
        cond        = 0;
    }

    //--------------------------------------------------------------------------
    // 待待ちアニメーションを再生させる
    public void     WaitAnime( int id )
    {
        // Poses both sprites by character id rather than by area, with a fixed wait animation,
        // position, scale and shadow setting for each character.
        ssSprite.ResetRareCharaById( id );
        koala.ResetRareCharaById( id );

        // 月コラ以外の待ちアニメーション
        if( id != (int)RareCharaSprite.RareId.tsukikoala )
        {
            ssSprite.SetAnime( RareCharaSprite.AnimationType.wait, 0 );

            // レアキャラごとに調整
            if( id == (int)RareCharaSprite.RareId.karaspy ) // からすぴー
            {
                // karaspy and tamatamakun show no shadow, while akina and the remaining non-moon
                // characters get one placed under the sprite.
                shadow.gameObject.SetActive(false);
                ssSprite.transform.localPosition = new Vector3(0f,70f,-15f);
                ssSprite.transform.localScale    = new Vector3(0.8f,0.8f,1f);
            }else if(id == (int)RareCharaSprite.RareId.akina)//アキナ様
            {
                shadow.gameObject.SetActive(true);
                shadow.transform.localPosition = new Vector3(0f,-60f,-15f);
                shadow.transform.localScale    = new Vector3(1f,1f,1f);
                ssSprite.transform.localPosition = new Vector3(0f,-10f,-15f);
                ssSprite.transform.localScale    = new Vector3(0.8f,0.8f,1f);
            }else {
                if( id == (int)RareCharaSprite.RareId.tamatamakun) // 玉玉くん
                {
                    shadow.gameObject.SetActive(false);
                }
                else
                {
                    shadow.gameObject.SetActive(true);
                    shadow.transform.localPosition = new Vector3(0f,-50f,-15f);
                    shadow.transform.localScale    = new Vector3(2f,1f,1f);
                }
                ssSprite.transform.localPosition = new Vector3(0f,10f,-15f);
                ssSprite.transform.localScale    = new Vector3(1f,1f,1f);
            }

            // サブ絵は非表示
            koala.gameObject.SetActive( false );
        }
        // 月コラの待ちアニメーション
        else
        {
            // tsukikoala shows both sprites at half scale, with the moon and star wait animations
            // and no shadow.
            shadow.gameObject.SetActive(false);
            ssSprite.SetAnime( RareCharaSprite.AnimationType.wait_moon_01, 0 );
            koala.SetAnime( RareCharaSprite.AnimationType.wait_star_01, 0 );
            ssSprite.transform.localPosition = new Vector3( 30, 30, -15 );
            koala.transform.localPosition    = new Vector3(-50, 80, -15 );
            ssSprite.transform.localScale    = new Vector3( 0.5f, 0.5f, 1.0f );
            koala.transform.localScale       = new Vector3( 0.5f, 0.5f, 1.0f );
            koala.gameObject.SetActive( true );
        }
    }
};
