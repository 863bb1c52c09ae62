// Stand-in for 2D Toolkit's tk2dCameraSettings: the camera's projection settings (pixels per world unit).
using System;

[Serializable]
public class tk2dCameraSettings {
	public float orthographicPixelsPerMeter = 100f;
}
