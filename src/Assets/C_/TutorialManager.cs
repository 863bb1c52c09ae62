using UnityEngine;

// Carteles de ayuda del tutorial (Map_00): visibles entre StartTutorial y StopTutorial
public class TutorialManager : MonoBehaviour
{
	public GameObject[] tutorialSigns;

	public void StartTutorial()
	{
		SetSignsActive(true);
	}

	public void StopTutorial()
	{
		SetSignsActive(false);
	}

	private void SetSignsActive(bool state)
	{
		foreach (GameObject sign in tutorialSigns)
		{
			if (sign)
				sign.SetActive(state);
		}
	}
}
