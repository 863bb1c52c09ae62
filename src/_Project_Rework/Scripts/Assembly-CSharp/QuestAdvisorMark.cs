/*
 * Animates a quest marker sprite by cycling its color through a gradient. It can place the marker
 * at one of several step transforms chosen from quest and event progress.
 */
using UnityEngine;

public class QuestAdvisorMark : MonoBehaviour
{
	public bool isVisible {
		get{ return myRenderer.isVisible;}
	}

	public tk2dSprite mySpr;
	public Renderer myRenderer;
	public Gradient sprGradient;
	public float gradientSpeed;
	float timer;

	public Transform[] stepPositions;

	//PAUSE DATA
	bool isPaused;

	void Update()
	{
		if (isPaused)
			return;

		// At gradientSpeed 0.5 the cycle takes 2 s. The timer jumps back to 0 rather than carrying
		// the excess.
		timer += gradientSpeed * Time.deltaTime;
		if (timer > 1f)
			timer = 0;
		mySpr.color = sprGradient.Evaluate (timer);
	}

	/// <summary>
	/// Checks run from the latest progress to the earliest, and the first match wins. stepPositions
	/// needs at least six entries. A completed COLLECT_SHIP quest and the fallback both use entry
	/// 0.
	/// </summary>
	void SetupByQuestState()
	{
		if (QuestsManager.instance.IsQuestCompleted (QuestsManager.eQuestID.MAP16_GET_LEGENDARY_WEAPON)) {
			transform.position = stepPositions [5].position;
		} else if (QuestsManager.instance.IsEventCompleted (QuestsManager.eEventID.MAP08_LEGENDARY_WP_REQUESTED)) {
			transform.position = stepPositions [4].position;
		} else if (QuestsManager.instance.IsQuestCompleted (QuestsManager.eQuestID.COLLECT_SHIP)) {
			transform.position = stepPositions [0].position;
		} else if (QuestsManager.instance.IsQuestCompleted (QuestsManager.eQuestID.MAP09_GET_SCUBAGO)) {
			transform.position = stepPositions [3].position;
		} else if (QuestsManager.instance.IsEventCompleted (QuestsManager.eEventID.MAP08_SCUBAGO_REQUESTED)) {
			transform.position = stepPositions [2].position;
		} else if (QuestsManager.instance.IsEventCompleted (QuestsManager.eEventID.MAP08_FOUND_WORKSHOP)) {
			transform.position = stepPositions [1].position;
		} else
			transform.position = stepPositions [0].position;
	}

	void OnPauseGame()
	{
		isPaused = true;
	}

	void OnResumeGame()
	{
		isPaused = false;
	}
}
