using UnityEngine;

// Mensaje emergente (p.ej. "sin crédito" en la tienda): se muestra un tiempo y se oculta solo
public class PopUpMessage : MonoBehaviour
{
	public float showTime = 2.0f;

	private float currStepTimer;

	private void Update()
	{
		currStepTimer -= Time.deltaTime;

		if (currStepTimer <= 0)
		{
			Hide();
		}
	}

	public void Show()
	{
		currStepTimer = showTime;
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
