// Stand-in for 2D Toolkit's tk2dUIItem: a clickable UI item; Press() then Release() raises OnClick, Exit() drops the press.
using UnityEngine;

public class tk2dUIItem : MonoBehaviour {
	public event System.Action OnClick;

	bool isPressed;

	public bool Press(tk2dUITouch touch) {
		isPressed = true;
		return true;
	}

	public void Release() {
		if (!isPressed) return;
		isPressed = false;
		if (OnClick != null) OnClick();
	}

	public void Exit() {
		isPressed = false;
	}
}
