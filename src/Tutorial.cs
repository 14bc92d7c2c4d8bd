/*
 * Drives a scripted tutorial across the Hunting, GetNeko and Prize scenes by showing message
 * panels and pausing or unlocking scene objects. Load clones the prefab and wires in the one scene
 * component that matches the current scene. ChangeTutorialStep, called from this class or from
 * outside, sets the current step. Each frame LateUpdate runs that step's handler, which is a small
 * state machine keyed on cond: it opens a panel, waits until the panel is gone, then restores the
 * scene and picks the next step. The End step saves player data and removes this component.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour {
	public enum TutorialStep
	{
		Shake,

		Notice,

		ApproachStart,
		Failed,

		Register,
		ShowPrize,
		PrizeGet,
		NewPrize,

		End,
		None,

		Pause,
	};

	private TutorialStep step = TutorialStep.None;
	private MessagePanel tutorialPanel = null;
	private Hunting hunting = null;
	private GetNeko getNeko = null;
	private Prize prize = null;
	private Neko[] nekoArray = null;
	private AppData appData;
	/// <summary>
	/// Sub-stage within the current step; ChangeTutorialStep resets it to 0 so each handler starts
	/// from its first case.
	/// </summary>
	private int cond = 0;
	/// <summary>
	/// Seconds accumulated from appData.time.delta for the one-second waits; it is reset only by
	/// ChangeTutorialStep.
	/// </summary>
	private float idleTime = 0.0f;
	/// <summary>
	/// Set once the approach messages have been shown, so a later ApproachStart skips them and only
	/// shows the guide.
	/// </summary>
	private bool approachFlag = false;
	/// <summary>
	/// Set once the retry message has been shown, so a later Failed step sends the cat off at once
	/// without a panel.
	/// </summary>
	private bool failedFlag = false;
	/// <summary>
	/// Public so other code can read or set it; once true, PrizeGet skips its message and only
	/// re-enables the prize collider and the touch wall.
	/// </summary>
	public bool getPrizeFlag = false;
	private SsSprite tired;

	private GameObject push;
	private GameObject pullButton;
	private GameObject timer;

	/// <summary>
	/// Only the field matching AppMain's current scene is filled, and the step stays None until
	/// ChangeTutorialStep is called. In the Hunting scene the reaction sprite is found and hidden
	/// here so ApproachStart can show it later.
	/// </summary>
	public static Tutorial Load( GameObject objParent, GameObject obj )
	{
		Tutorial tutorial = (Resources.Load( "Prefabs/Tutorial") as GameObject).Clone( objParent, Vector3.zero, Quaternion.identity, Vector3.one ).GetComponent<Tutorial>();
		tutorial.appData = AppData.GetInstance ();

		switch( AppMain.GetInstance().scene ){
		case AppMain.Scene.Hunting:
			tutorial.hunting = obj.GetComponent<Hunting> ();
			tutorial.tired = tutorial.transform.Find ("reaction_03_r_ssa").GetComponent<SsSprite> ();
			tutorial.tired.gameObject.SetActive (false);
			break;
		case AppMain.Scene.GetNeko:
			tutorial.getNeko = obj.GetComponent<GetNeko> ();
			break;
		case AppMain.Scene.Prize:
			tutorial.prize = obj.GetComponent<Prize> ();
			break;
		}

		return tutorial;
	}

	void Start()
	{
		// Runs only in the Hunting scene and assumes NekoRoot holds at least one Neko. Every cat
		// except the first is hidden, and the first is placed at x 0 on the second MOVE_Y row with
		// its z kept. The menu buttons are disabled, and the tutorial waits in Pause until
		// something else changes the step.
		if (hunting != null)
		{
			nekoArray = hunting.transform.Find( "NekoRoot").GetComponentsInChildren<Neko>();
			for( int i=0; i<nekoArray.Length; i++)
			{
				nekoArray[i].gameObject.SetActive( false );
			}

			nekoArray[0].gameObject.SetActive( true );
			nekoArray[0].m_Pos = new Vector3( 0.0f, Neko.MOVE_Y[1], nekoArray[0].m_Pos.z );
			nekoArray[0].ssSprite.SetFlip( CatSprite.FlipType.LOOK_LEFT );

			UIButton[] uiButtons = hunting.transform.Find( "Menu" ).GetComponentsInChildren<UIButton>();
			foreach (UIButton button in uiButtons) {
				button.isEnabled = false;
			}

			ChangeTutorialStep( Tutorial.TutorialStep.Pause );
		}

	}
	public void LateUpdate()
	{
		// Forces the tutorial cat back to waiting whenever it starts to leave, so it stays on
		// screen for the whole tutorial.
		if( hunting != null && nekoArray[0].state == Neko.StateType.leave )
		{
			nekoArray[0].SetState( Neko.StateType.wait );
			nekoArray[0].ssSprite.SetAnime( CatSprite.AnimationType.sit_01, 0 );
		}

		switch( step )
		{
		case TutorialStep.Shake:
			Shake();
			break;
		case TutorialStep.Notice:
			Notice();
			break;
		case TutorialStep.ApproachStart:
			ApproachStart();
			break;
		case TutorialStep.Failed:
			Failed();
			break;
		
		case TutorialStep.Register:
			Register();
			break;
		case TutorialStep.ShowPrize:
			ShowPrize();
			break;
		case TutorialStep.PrizeGet:
			PrizeGet();
			break;
		case TutorialStep.NewPrize:
			NewPrize();
			break;

		case TutorialStep.End:
			End();
			break;
		default:
		case TutorialStep.None:
			break;
		case TutorialStep.Pause:
			// Re-disables the foxtail collider every frame while paused, so the player cannot
			// interact before the tutorial starts.
			if (hunting != null) {
				hunting.foxtail.collider.enabled = false;
			}
			break;
		}
	}

	private void Shake()
	{
		switch( cond )
		{
		case 0:
			hunting.foxtail.Pause( true );
			nekoArray[0].Pause( true );
			// Each step opens its panel at z -2000 with its top at y 250 and queues strings that
			// Show then displays in turn; the cat and foxtail stay paused until the panel is gone.
			tutorialPanel = MessagePanel.Load( this.gameObject, new Vector3( 0,0, -2000 ) ).GetComponent<MessagePanel>();
			tutorialPanel.panelTop.transform.localPosition = new Vector3( 0.0f, 250.0f, 0.0f );

			// Returning players with ContinueSaveFlag set to 1 get extra lines before the usual
			// ones.
			if (appData.playerData.ContinueSaveFlag == 1) {
				tutorialPanel.PutString ("[FF0000]まんちくんが\nリニューアル！", new Vector3 (42, 42, 1));
				tutorialPanel.PutString ("今まで遊んだ[0080FF]ねこの記録[000000]や\n[0080FF]集めたスタンプ[000000]は\nそのまま残ってるけど", new Vector3 (36, 36, 1));
				tutorialPanel.PutString ("[0080FF]ねこ[000000]たちとの遊び方が\n変わったよ！", new Vector3 (36, 36, 1));
				tutorialPanel.PutString ("ちょっとだけ\nれんしゅうに付き合ってね", new Vector3 (36, 36, 1));
			}

			tutorialPanel.PutString ("町田ねこ空き地", new Vector3( 42, 42, 1 ));
			tutorialPanel.PutString ("ここは[0080FF]ねこ[000000]たちの\nなわばり！", new Vector3( 36, 36, 1 ));
			tutorialPanel.PutString ("[FF0000]ねこじゃらし[000000]を使って\nかわいい[0080FF]ねこ[000000]と遊ぼう！", new Vector3( 36, 36, 1 ));
			tutorialPanel.PutString ("[FF0000]じゃらし[000000]を\n[0080FF]ねこ[000000]に近づけよう！", new Vector3( 36, 36, 1 ));

			tutorialPanel.Show();
			cond ++;
			break;
		case 1:
			// The reference reads as null once the panel object has been destroyed, as Unity
			// objects do, so this polls each frame until the player has closed it.
			if( tutorialPanel == null )
			{
				nekoArray[0].Pause( false );
				hunting.foxtail.Pause( false );
				cond ++;
			}
			break;
		case 2:
			// Waits for the cat's own logic to reach the notice action before moving on.
			if( nekoArray[0].action == Neko.ActionType.notice )
			{
				ChangeTutorialStep( Tutorial.TutorialStep.Notice );
			}
			break;
		}
	}

	private void Notice()
	{
		switch( cond )
		{
		case 0:
			nekoArray[0].Pause( true );
			hunting.foxtail.Pause( true );
			tutorialPanel = MessagePanel.Load( this.gameObject, new Vector3( 0,0, -2000 ) ).GetComponent<MessagePanel>();
			tutorialPanel.panelTop.transform.localPosition = new Vector3( 0.0f, 250.0f, 0.0f );

			tutorialPanel.PutString ("[0080FF]ねこ[000000]が[FF0000]じゃらし[000000]に\n気がついたよ！", new Vector3( 36, 36, 1 ));
			tutorialPanel.PutString ("[FF0000]じゃらし[000000]を\n小さくゆらそう！", new Vector3( 36, 36, 1 ));
			tutorialPanel.PutString ("※注\u3000意※\n[FF0000]じゃらし[000000]が遠すぎると\n[0080FF]ねこ[000000]が知らんぷりするよ", new Vector3( 32, 32, 1 ));

			tutorialPanel.Show();
			cond ++;
			break;
		case 1:
			if( tutorialPanel == null )
			{
				nekoArray[0].Pause( false );
				hunting.foxtail.Pause( false );
				// Switches to None, so nothing more runs until other code picks the next step.
				ChangeTutorialStep( Tutorial.TutorialStep.None );
			}
			break;
		}
	}

	private void ApproachStart()
	{
		// On a repeat entry the fields found on the first entry are reused: the guide is shown
		// with the info02 sprite and no panel opens.
		if (approachFlag == true) {
			push.SetActive (true);
			UISprite sprite = push.GetComponent<UISprite>();
			sprite.spriteName = "info02";

			ChangeTutorialStep( Tutorial.TutorialStep.None );
			return;
		}

		switch (cond) {
		case 0:
			// The timer is hidden and the pull button's collider disabled while the messages play,
			// and both are restored once the panel closes.
			timer = hunting.GetComponentInChildren<Pull>().transform.Find ("Timer").gameObject;
			timer.SetActive (false);

			push = hunting.GetComponentInChildren<Pull> ().transform.Find ("Guide").gameObject;
			pullButton = hunting.GetComponentInChildren<Pull> ().transform.Find ("PullButton").gameObject;
			pullButton.collider.enabled = false;

			nekoArray[0].Pause( true );
			hunting.foxtail.Pause( true );
			tutorialPanel = MessagePanel.Load( this.gameObject, new Vector3( 0,0, -2000 ) ).GetComponent<MessagePanel>();
			tutorialPanel.panelTop.transform.localPosition = new Vector3( 0.0f, 250.0f, 0.0f );
			tutorialPanel.PutString ("[0080FF]ねこ[000000]が[FF0000]じゃらし[000000]に\n飛びついたよ！", new Vector3( 36, 36, 1 ));
			tutorialPanel.PutString ("下の[FF0000]ボタンを押し続けて\n[0080FF]ねこ[000000]を引き寄せよう！", new Vector3( 36, 36, 1 ));
			tutorialPanel.PutString ("[0080FF]ねこ[000000]がぐずりだしたら\n[FF0000]ボタンから指をはなしてね", new Vector3( 36, 36, 1 ));
			tutorialPanel.PutString ("[FF0000]スタート！[000000]", new Vector3( 72, 72, 1 ));
			tutorialPanel.Show();
			cond ++;
			break;
		case 1:
			if( tutorialPanel == null )
			{
				timer.SetActive (true);
				push.SetActive (true);
				approachFlag = true;
				nekoArray[0].Pause( false );
				hunting.foxtail.Pause( false );
				ChangeTutorialStep( Tutorial.TutorialStep.None );
				pullButton.collider.enabled = true;
			} else {
				// The tired reaction is shown only while the panel displays this message, so the
				// string must match the one queued above exactly.
				if (tutorialPanel.IsShowMessage ("[0080FF]ねこ[000000]がぐずりだしたら\n[FF0000]ボタンから指をはなしてね")) {
					tired.gameObject.SetActive (true);
					tired.Play();
				} else {
					tired.gameObject.SetActive (false);
				}
			}
			break;
		}
	}

	private void Failed()
	{
		if (failedFlag == true) {
			// The cat's walk target has z 0, unlike the placement in Start, which keeps the cat's
			// z.
			nekoArray[0].move.end = new Vector3 (0, Neko.MOVE_Y[2], 0);
			nekoArray[0].SetState (Neko.StateType.walk);
			ChangeTutorialStep (Tutorial.TutorialStep.None);
			return;
		}

		switch( cond )
		{
		case 0:
			nekoArray [0].Pause (true);
			hunting.foxtail.Pause (true);
			tutorialPanel = MessagePanel.Load (this.gameObject, new Vector3 (0, 0, -2000)).GetComponent<MessagePanel> ();
			tutorialPanel.panelTop.transform.localPosition = new Vector3 (0.0f, 250.0f, 0.0f);

			tutorialPanel.PutString ("もういちどチャレンジ！\nねこの前でじゃらしをゆらそう", new Vector3 ( 30, 30, 1 ));

			tutorialPanel.Show ();
			cond++;
			break;
		case 1:
			if( tutorialPanel == null )
			{
				failedFlag = true;
				nekoArray [0].Pause (false);
				nekoArray[0].move.end = new Vector3 (0, Neko.MOVE_Y[2], 0);
				nekoArray[0].SetState (Neko.StateType.walk);
				hunting.foxtail.Pause (false);
				ChangeTutorialStep (Tutorial.TutorialStep.None);
			}
			break;
		}
	}

	private void Register()
	{
		switch( cond )
		{
		case 0:
			tutorialPanel = MessagePanel.Load( this.gameObject, new Vector3( 0,0, -2000 ) ).GetComponent<MessagePanel>();
			tutorialPanel.panelTop.transform.localPosition = new Vector3( 0.0f, 250.0f, 0.0f );

			tutorialPanel.PutString ("おめでとう！\n[0080FF]ねこ[000000]と遊ぶと、[FF0000]NP[000000]が\nもらえるよ", new Vector3 ( 32, 32, 1 ));
			tutorialPanel.PutString ("[FF0000]NP[000000]は\n[FF0000]じゃらし[000000]と交換できるから\nたくさん集めよう！", new Vector3( 32, 32, 1 ));

			tutorialPanel.Show();
			cond ++;
			break;
		case 1:
			if( tutorialPanel == null )
			{
				// Runs in the GetNeko scene; the Next button is enabled only after the messages,
				// so the player cannot leave before reading them.
				getNeko.transform.Find ("Buttons/Next").GetComponent<UIButton>().isEnabled = true;
				ChangeTutorialStep( Tutorial.TutorialStep.None );
			}
			break;
		}
	}
	
	private void ShowPrize()
	{
		switch( cond )
		{
		case 0:
			idleTime += appData.time.delta;
			// Waits one second after the step starts before opening the panel.
			if( idleTime >= 1.0f )
			{
				tutorialPanel = MessagePanel.Load( this.gameObject, new Vector3( 0,0, -2000 ) ).GetComponent<MessagePanel> ();
				tutorialPanel.panelTop.transform.localPosition = new Vector3( 0.0f, 250.0f, 0.0f );
				tutorialPanel.PutString ("いろいろな種類の[0080FF]ねこ[000000]と遊ぶと\n[FF0000]ぷらいず[000000]がもらえるよ", new Vector3 (32, 32, 1));

				tutorialPanel.Show ();
				cond++;
			}
			break;
		case 1:
			if( tutorialPanel == null )
			{
				idleTime += appData.time.delta;
				// idleTime is not reset after the first wait, so this check passes on the first
				// frame the panel is gone. It then marks the tutorial done, clears
				// ContinueSaveFlag, records a caught cat through CatData and adds 20 to the
				// player's money.
				if( idleTime >= 1.0f )
				{
					appData.playerData.tutorial = 1;
					appData.playerData.ContinueSaveFlag = 0;
					CatData.SaveCatData( 1, 1, CatData.Status.caught );
					appData.playerData.AddMoney (20);

					cond ++;
				}
			}
			break;
		case 2:
			prize.CreateGotAreaList();
			prize.ShowContacts ();

			// The touch wall is disabled while the prize contacts are shown.
			TouchWall.GetInstance ().Disable ();

			ChangeTutorialStep( Tutorial.TutorialStep.None );
			break;
		}
	}

	private void PrizeGet()
	{
		if (getPrizeFlag == true) {
			prize.clearCollider.enabled = true;
			TouchWall.GetInstance ().Enable ();
			ChangeTutorialStep (Tutorial.TutorialStep.None);
			return;
		}

		switch( cond )
		{
		case 0:
			if( getPrizeFlag == false ) {
				idleTime += appData.time.delta;
				if( idleTime >= 1.0f )
				{
					tutorialPanel = MessagePanel.Load( this.gameObject, new Vector3( 0,0, -2000 ) ).GetComponent<MessagePanel> ();
					tutorialPanel.panelTop.transform.localPosition = new Vector3( 0.0f, 250.0f, 0.0f );

					tutorialPanel.PutString ("今回は\nまんちくんと遊んだから\n[FF0000]スタンプ[000000]をゲット", new Vector3 (32, 32, 1));

					tutorialPanel.Show ();
					// The touch wall is enabled while the panel is up and disabled again once it
					// closes.
					TouchWall.GetInstance ().Enable ();
					cond++;
				}
			}
			break;
		case 1:
			if( tutorialPanel == null )
			{
				TouchWall.GetInstance ().Disable ();
				cond ++;
			}
			break;
		case 2:
			// Setting the flag means the next time this step is chosen it takes the early branch
			// above.
			getPrizeFlag = true;
			prize.CreateGotAreaList();
			prize.ShowContacts ();
			ChangeTutorialStep( Tutorial.TutorialStep.None );
			break;
		}
	}

	private void NewPrize()
	{
		switch( cond )
		{
		case 0:
			idleTime += appData.time.delta;
			if( idleTime >= 1.0f )
			{
				tutorialPanel = MessagePanel.Load( this.gameObject, new Vector3( 0,0, -2000 ) ).GetComponent<MessagePanel> ();
				tutorialPanel.panelTop.transform.localPosition = new Vector3( 0.0f, 250.0f, 0.0f );
				tutorialPanel.PutString ("たくさんの[0080FF]ねこ[000000]と遊んで\nぷらいずをあつめてね！", new Vector3 (32, 32, 1));

				tutorialPanel.Show ();
				TouchWall.GetInstance ().Enable ();
				cond++;
			}
			break;
		case 1:
			if( tutorialPanel == null )
			{
				// Unlocks the prize buttons and hides the new-prize object only after the last
				// message, then goes straight to End.
				foreach (UIButton button in prize.buttons) {
					button.isEnabled = true;
				}

				prize.newPrizeObj.gameObject.SetActive( false );
				ChangeTutorialStep( Tutorial.TutorialStep.End );
			}
			break;
		}
	}

	private void End()
	{
		switch( cond )
		{
		case 0:
			// Only a successful save is logged; memory cleanup and removal happen either way.
			// Destroy removes this component, not its GameObject.
			if( appData.SavePlayerData() == true )
			{
				AppDebug.Log("Player Data Saved!!");
			}
			AppMain.MemClean();
			Destroy (this);
			break;
		}
	}

	public TutorialStep GetTutorialStep()
	{
		return step;
	}

	/// <summary>
	/// Resetting cond and idleTime lets a step restart from its first case with a fresh one-second
	/// wait, even when the same step is set again.
	/// </summary>
	public void ChangeTutorialStep( TutorialStep step )
	{
		this.step = step;
		cond = 0;
		idleTime = 0.0f;
	}
}
