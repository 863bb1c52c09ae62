/*
 * Credits screen that moves a content object from startPoint toward endPoint at speed units per
 * second and then starts over. Entering the screen resets and shows the content and starts the
 * scroll; leaving hides it and stops the scroll. Cancel or the single Back option returns to the
 * title screen.
 */
using UnityEngine;

public class ScreenCredits : MenuScreen
{
	// Variables

	public GameObject content;
	public Transform startPoint;
	public Transform endPoint;

	public float speed;

	private bool scrollActive = false;


	// ----------------------------------
	// Start
	// ----------------------------------
	protected override void Start ()
	{
		base.Start ();
		
		lastSelectedOptionIndex = 0;
		options[0].menuItemClickedDelegate = new MenuUIItem.MenuUIItemClickedDelegate(BackClicked);
	}
	
	// ----------------------------------
	// Update
	// ----------------------------------
	protected override void Update ()
	{
		base.Update ();

		if(scrollActive)
		{
			// MoveTowards limits each step to speed × deltaTime and does not overshoot, so the
			// content reaches the end. For example, speed 2 at 60 fps moves about 0.033 per frame.
			Vector3 newPos = Vector3.MoveTowards(content.transform.position, endPoint.position, speed * Time.deltaTime);
			content.transform.position = newPos;
			
			// Within 0.01 of the end, the content jumps back to the start, so the scroll repeats.
			if((endPoint.position - content.transform.position).magnitude < 0.01f)
			{
				content.transform.position = startPoint.position;
			}
		}
	}

	// ----------------------------------
	// ManageInput
	// ----------------------------------
	protected override bool ManageInput()
	{
		if (isControlClicking) {
			return false;
		}

		// Cancel
		if(myFocusManager.cancelButtonDown)
		{
			// Cancel leaves the screen whatever has focus. No other input is consumed.
			BackClicked();
			return true;
		}

		return false;
	}

	// ----------------------------------
	// OnScreenEnter
	// ----------------------------------
	protected override void OnScreenEnter ()
	{
		base.OnScreenEnter ();


		myFocusManager.SetFocusedItem ( options[lastSelectedOptionIndex], true );

		// The position is reset before the content is shown, so it does not appear at its previous
		// position.
		content.transform.position = startPoint.position;
		content.SetActive(true);
		
		scrollActive = true;
	}
	
	// ----------------------------------
	// OnScreenExit
	// ----------------------------------
	protected override void OnScreenExit ()
	{
		base.OnScreenExit ();
		
		content.SetActive(false);
		scrollActive = false;
	}

	// ----------------------------------
	// BackClicked
	// ----------------------------------
	private void BackClicked()
	{
		myMenuManager.GoToScreenNextFrame ( MenuManager.eMenuScreenType.TITLE );
	}

}
