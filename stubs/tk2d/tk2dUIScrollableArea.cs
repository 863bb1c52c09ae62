// Stand-in for 2D Toolkit's tk2dUIScrollableArea: content and visible lengths (world units) and the scroll value 0..1.
using UnityEngine;

public class tk2dUIScrollableArea : MonoBehaviour {
	[SerializeField] float contentLength = 0f;
	[SerializeField] float visibleAreaLength = 4f;
	[SerializeField] float scrollValue = 0f;

	public float ContentLength {
		get { return contentLength; }
		set { contentLength = value; }
	}

	public float VisibleAreaLength {
		get { return visibleAreaLength; }
	}

	public float Value {
		get { return scrollValue; }
	}

	/// <summary>
	/// 2D Toolkit also moves the content to the new position; this stub only stores the value.
	/// </summary>
	public void SetScrollPercentWithoutEvent(float percent) {
		scrollValue = Mathf.Clamp01(percent);
	}
}
