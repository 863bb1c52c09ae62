/*
 * Shows achievement popups one at a time from a FIFO queue. ShowAchievement appends an ID and,
 * when nothing is on screen, activates the object and starts the next entry. Update then drives a
 * state machine: slide in from hidePos to visiblePos over animTime, hold for holdTime, slide back
 * over animTime, then take the next queued ID or go IDLE and deactivate the object. With animTime
 * 0.5 and holdTime 2, each achievement is on screen for about 3 seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementDisplay : MonoBehaviour
{
	#region ATTRIBUTES

	/// <summary>
	/// Update acts only on CLOSED, OPENINING, OPEN and CLOSING; IDLE has no work because the object
	/// is inactive in that state.
	/// </summary>
	private enum eDisplayState
	{
		IDLE,
		CLOSED,
		OPENINING,
		OPEN,
		CLOSING
	}

	public Transform contentTrf;
	public tk2dTextMesh achText;
	public tk2dSprite iconSpr;

	public Transform hidePos;
	public Transform visiblePos;

	public float animTime;
	public float holdTime;

	private float currStepTimer;
	private eDisplayState currentState;
	/// <summary>
	/// True from OPENINING until CLOSED. It tells ShowAchievement whether the queue is already
	/// being worked through.
	/// </summary>
	private bool showingAchievement;

	/// <summary>
	/// Pending IDs. The head is removed as soon as its popup starts.
	/// </summary>
	private List<AchievementsManager.eAchievementID> achList = new List<AchievementsManager.eAchievementID>();

	#endregion

	#region METHODS

	private void Update()
	{
		switch(currentState)
		{
			case eDisplayState.CLOSED:
				// CLOSED lasts one frame: either the next queued achievement starts opening or the
				// display shuts down.
				if (!ShowNextAchievement())
				{
					SetCurrentDisplayState(eDisplayState.IDLE);
				}
				break;

			case eDisplayState.OPENINING:
				if (ManageOpening())
				{
					SetCurrentDisplayState(eDisplayState.OPEN);
				}
				break;

			case eDisplayState.OPEN:
				if (ManageHoldTime())
				{
					SetCurrentDisplayState(eDisplayState.CLOSING);
				}
				break;

			case eDisplayState.CLOSING:
				if (ManageClosing())
				{
					SetCurrentDisplayState(eDisplayState.CLOSED);
				}
				break;
		}
	}

	private bool ManageOpening()
	{
		currStepTimer += Time.deltaTime;
		// The timer can pass animTime in the final frame; the state change to OPEN then snaps the
		// content exactly to visiblePos.
		contentTrf.position = Vector3.Lerp(hidePos.position, visiblePos.position, currStepTimer / animTime);
		return currStepTimer >= animTime;
	}

	private bool ManageClosing()
	{
		currStepTimer += Time.deltaTime;
		contentTrf.position = Vector3.Lerp(visiblePos.position, hidePos.position, currStepTimer / animTime);
		return currStepTimer >= animTime;
	}

	private bool ManageHoldTime()
	{
		currStepTimer += Time.deltaTime;
		return currStepTimer >= holdTime;
	}

	private bool ShowNextAchievement()
	{
		if (achList.Count > 0)
		{
			// The sprite name is the folder prefix plus the enum's integer value.
			iconSpr.SetSprite("Achievements_Icons/" + (int)achList[0]);
			achList.RemoveAt(0);
			SetCurrentDisplayState(eDisplayState.OPENINING);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Each state entry snaps contentTrf to its start position and resets the shared currStepTimer
	/// where that state needs it, so every phase starts from a known place.
	/// </summary>
	private void SetCurrentDisplayState(eDisplayState state)
	{
		currentState = state;

		switch(currentState)
		{
			case eDisplayState.IDLE:
				showingAchievement = false;
				gameObject.SetActive(false);
				break;

			case eDisplayState.CLOSING:
				contentTrf.position = visiblePos.position;
				currStepTimer = 0;
				break;

			case eDisplayState.CLOSED:
				contentTrf.position = hidePos.position;
				showingAchievement = false;
				break;

			case eDisplayState.OPENINING:
				contentTrf.position = hidePos.position;
				showingAchievement = true;
				currStepTimer = 0;
				break;

			case eDisplayState.OPEN:
				contentTrf.position = visiblePos.position;
				currStepTimer = 0;
				break;
		}
	}

	public void ShowAchievement(AchievementsManager.eAchievementID id)
	{
		achList.Add(id);

		// While a popup is running, the ID only waits in the queue and is picked up when the
		// current one reaches CLOSED.
		if (!showingAchievement)
		{
			gameObject.SetActive(true);
			ShowNextAchievement();
		}
	}

	#endregion
}
