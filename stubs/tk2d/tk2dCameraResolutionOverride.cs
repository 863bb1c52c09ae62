// Stand-in for 2D Toolkit's tk2dCameraResolutionOverride: a named rule for fitting the camera to a screen resolution
// (kept as set; the stand-in has no screen to fit).
using System;

[Serializable]
public class tk2dCameraResolutionOverride {
	/// <summary>
	/// Each enum here keeps only some of 2D Toolkit's values.
	/// </summary>
	public enum MatchByType { Wildcard }
	public enum AutoScaleMode { PixelPerfect, FitVisible }
	public enum FitMode { Center }

	public string name = "Wildcard";
	public MatchByType matchBy = MatchByType.Wildcard;
	public AutoScaleMode autoScaleMode = AutoScaleMode.PixelPerfect;
	public FitMode fitMode = FitMode.Center;
}
