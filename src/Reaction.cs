/*
 * Shows a reaction as a sprite animation beside a cat. SetAnime picks the animation for a reaction
 * type and facing, loading and caching it on first use, and restarts playback only when the
 * reaction, the facing or the visibility has changed. Update hides the object once the animation
 * finishes.
 */
using UnityEngine;

// リアクションのアニメーション
public class Reaction : SsSprite
{
    public enum ReactionType
    {
        threat,     // 威圧
        playful,    // 遊んで
        tired,      // つかれた
        silence,    // 静寂

        item01,
        item02,
        item03,
        item04,
        item05,
        item06,
        item07,
        item08,
        item09,
        item10,

        max,
    }

    private enum AnimationType
    {
        reaction_01 = 0,
        reaction_02,
        reaction_03,
        reaction_04,
        reaction_item01,
        reaction_item02,
        reaction_item03,
        reaction_item04,
        reaction_item05,
        reaction_item06,
        reaction_item07,
        reaction_item08,
        reaction_item09,
        reaction_item10,
        max,
    }

    private CatSprite.FlipType  flip;
    /// <summary>
    /// Starts at max, so the first SetAnime for any of the real reactions counts as a change and
    /// restarts playback.
    /// </summary>
    private ReactionType reaction = ReactionType.max;

    /// <summary>
    /// Loaded animations are cached at slot type*2 + (int)dir, giving 14 types times two
    /// directions, or 28 slots; for example, reaction_03 with a dir value of 1 is slot 5.
    /// </summary>
    private SsAnimation[]   animationArray = new SsAnimation[28];

    //--------------------------------------------------------------------------
    // リアクションアニメ処理
    private void    ResetReaction( ReactionType reaction, CatSprite.FlipType dir )
    {
        int offsetX = ( dir == CatSprite.FlipType.LOOK_LEFT ) ? 50 : -50;
        
        // The cast relies on ReactionType and AnimationType listing their first 14 members in the
        // same order: threat maps to reaction_01, and item01 to reaction_item01.
        AnimationType eReaction = (AnimationType)(int)reaction;
        if(animationArray[((int)(eReaction) * 2) + (int)(dir)] == null)
        {
            // The file suffix is the side the bubble sits on, opposite to the facing value, in
            // line with offsetX.
            string arrow = (dir == CatSprite.FlipType.LOOK_LEFT) ? "r" : "l";
            animationArray[((int)(eReaction) * 2) + (int)(dir)]  = (SsAnimation)Resources.Load( string.Format( "Sprites/reaction/exp/assets/{0}_{1}_ssa", eReaction.ToString( ), arrow ) );
        }

        transform.localPosition = new Vector3( offsetX, 150f, -0.1f );
        
        // アニメ切り替え
        if( Animation != animationArray[((int)(eReaction) * 2) + (int)(dir)] )
        {
            Animation = animationArray[((int)(eReaction) * 2) + (int)(dir)];
        }
    }

//------------------------------------------------------------------------------
    // Public methods:

    // アニメを再生させる関数
    public void     SetAnime( ReactionType reaction, int playCount, CatSprite.FlipType dir )
    {
        // 切り替え（表示が有効でない、idが違う、向きが違う）
        ResetReaction( reaction, dir );
        // ResetReaction runs on every call, but playback restarts only if the reaction differs,
        // the object is inactive or the facing differs; a repeat while the object is visible keeps
        // the current frame.
        if( this.reaction != reaction || ( this.reaction == reaction && !gameObject.activeInHierarchy ) || ( this.reaction == reaction && flip != dir ) )
        {
            // 表示あり
            gameObject.SetActive( true );

            // 有効
            UpdateVertex( );
            AnimFrame		= 0;
            PlayCount		= playCount;
            Speed			= 1;
            Play( );
        }

        // アニメ情報の差し替え
        flip            = dir;
        this.reaction   = reaction;
    }

    //--------------------------------------------------------------------------
    void    Update( )
    {
        // リアクション演出終了で非表示にする
        if( IsAnimationFinished() )
        {
            gameObject.SetActive(false);
        }
    }
}
