using UnityEngine;
using System;

/// <summary>
/// Floating hint balloon that points at the first share button (Line or Twitter) whose contribution
/// status is still none.
/// </summary>
public class NPBalloon : MonoBehaviour {

	private Vector2 pos;
	private GameObject objLine;                        // LINE Button
	private GameObject objTwitter;                     // Twitter Button
	private GameObject currentOnObj;                   // Current balloon on
	private AppData appData;
	private GameObject balloon;						// Balloon object
	private TweenPosition tweenPosition;						// TweenPosition
	private TweenColor tweenColor;								// TweenColor

	private void Start()
	{
		balloon = transform.Find("Balloons").gameObject;
		tweenPosition = balloon.GetComponent<TweenPosition>();
		tweenColor = balloon.GetComponent<TweenColor>();
		balloon.SetActive(false);

		appData = AppData.GetInstance();

		// Neko Point Button
		if (Array.FindAll(appData.playerData.GetContribution(), tmp => tmp == PlayerData.Status.none).Length != 0) {
			if (appData.playerData.tutorial == 1) {
				objLine = transform.parent.Find("Buttons/Line").gameObject;
				objTwitter = transform.parent.Find("Buttons/Twitter").gameObject;
				Show();

				// Line is preferred when both are open.
				if (appData.playerData.GetContribution((int)OpenUrl.Contribution.LINE) == PlayerData.Status.none) {
					currentOnObj = objLine;
					SetPosition();
				} else {
					currentOnObj = objTwitter;
					SetPosition();
				}
			}
		} else {
			gameObject.SetActive(false);
		}
	}
	
	void ShowInvoke() {
		balloon.SetActive(true);
	}

	public void Show() {
		// Guards against stacking delayed calls or re-showing a balloon already visible; the
		// balloon appears 3 seconds after the request.
		if (!IsInvoking("ShowInvoke") && !balloon.activeInHierarchy) {
			Invoke("ShowInvoke", 3f);
		}
	}
	
	public void Hide() {
		// Hide Balloon
		CancelInvoke("ShowInvoke");
		balloon.SetActive(false);
	}

	/// <summary>
	/// Called when the balloon animation finished
	/// </summary>
	private void OnFinishedBalloon() {
		// Set balloon position
		SetPosition(currentOnObj);
	}
	
	/// <summary>
	/// Sets the position.
	/// </summary>
	private void SetPosition()
	{
		// Sits 80 units above the target button, with z at -200 so it draws in front of the
		// buttons.
		transform.localPosition = new Vector3(currentOnObj.transform.localPosition.x, currentOnObj.transform.localPosition.y + 80f, -200f);
	}
	
	/// <summary>
	/// Sets the position.
	/// </summary>
	/// <param name="obj">Obj.</param>
	public void SetPosition(GameObject obj)
	{
		// Hide the balloon when there is no contribution more
		if (Array.FindAll(appData.playerData.GetContribution(), tmp => tmp == PlayerData.Status.none).Length == 0) {
			gameObject.SetActive(false);
			return;
		}

		// True only when the balloon moved to the other button, so the position tween restarts
		// only on a move.
		bool moved = false;
		
		// Switches to the other button only if that one is still none; otherwise it stays put and
		// just replays the color tween.
		if (currentOnObj.name == "Line" && appData.playerData.GetContribution((int)OpenUrl.Contribution.Twitter) == PlayerData.Status.none) {
			moved = true;
			
			// Change current balloon on
			currentOnObj = objTwitter;
			SetPosition();
		} else if (currentOnObj.name == "Twitter" && appData.playerData.GetContribution((int)OpenUrl.Contribution.LINE) == PlayerData.Status.none) {
			moved = true;
			
			// Change current balloon on
			currentOnObj = objLine;
			SetPosition();
		}

		if (moved) {
			// Reset Tween Position
			tweenPosition.Reset();
			tweenPosition.Play(true);
		}

		// Reset color setting
		tweenColor.Reset();
		tweenColor.Play(true);
	}
}
