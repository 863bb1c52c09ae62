/*
 * Draws a straight beam sprite from this object's position, rotated by angle and stretched to
 * distance, with an optional impact sprite at its far end. Start picks the sprite for the
 * thickness and color, positions the beam and makes it transparent. Each Update then either
 * flickers a constant beam or fades a timed one along the gradient for its color, destroying it
 * when the fade ends. The impact sprite gets a new random scale every 0.1 seconds.
 */
using UnityEngine;
using static Global;

public class LaserBeam : MonoBehaviour
{
	public Vector3 origin;
	public float angle; 		//angle from origin for the beam to spawn
	public float distance;		//max distance for the laser beam to reach
	public int thickness;		//beam size, in pixels (3, 5, 7 or 20)
	public float duration;		//time the beam will be shown (with fade effect)
	public bool constant;		//if true the beam will be shown while the game is playing
	public bool showImpactPoint;	//if false, impact sprite won't be shown
	public eColor color;		//color of the beam

	public Gradient redCurve;
	public Gradient blueCurve;
	public Gradient yellowCurve;

	private tk2dSprite laserSpr;
	private tk2dSprite impactSpr;

	private Quaternion rot = Quaternion.identity;
	private Vector3 beamAngle = Vector3.zero;
	private Vector3 beamScale = Vector3.one;

	private Color sprColor;
	/// <summary>
	/// For a fading beam, progress from 0 to 1 over duration; for a constant beam, the seconds left
	/// until the next flicker.
	/// </summary>
	private float beamFadeTimer = 0.0f;
	private float impactFxTimer = 0.0f;


	void Start()
	{
		laserSpr = GetComponent<tk2dSprite>();
		impactSpr = transform.Find("ImpactSpr").GetComponent<tk2dSprite>();
		SetLaserSprite();

		impactSpr.gameObject.SetActive(showImpactPoint);

		UpdateBeam();
		// Starts fully transparent; the first Update sets the real color from the gradient or the
		// flicker.
		sprColor = new Color(1, 1, 1, 0);
		laserSpr.color = sprColor;
	}

	void Update()
	{
		if (constant)
		{
			ManageConstantBeam();
		}
		else
		{
			if (ManageFadingBeam())
			{
				Destroy(this.gameObject);
			}
		}
		if (showImpactPoint)
		{
			ManageImpactFX();
		}
	}

	private bool ManageFadingBeam()
	{
		// Normalized by duration. Example: duration 0.75 s at 60 fps adds about 0.022 per frame,
		// so the beam is destroyed after about 45 frames.
		beamFadeTimer += Time.deltaTime / duration;

		// Colors other than red, blue or yellow leave the sprite color as it is while the timer
		// still runs.
		switch (color)
		{
			case eColor.RED:
				laserSpr.color = redCurve.Evaluate(beamFadeTimer);
				break;
			case eColor.BLUE:
				laserSpr.color = blueCurve.Evaluate(beamFadeTimer);
				break;
			case eColor.YELLOW:
				laserSpr.color = yellowCurve.Evaluate(beamFadeTimer);
				break;
		} //end switch

		return (beamFadeTimer >= 1.0f);
	} //end ManageFadingBeam

	private void ManageConstantBeam()
	{
		// The timer starts at 0, so the first frame already sets a color; after that a new alpha
		// between 0.8 and 1.0 is picked every 0.1 seconds.
		beamFadeTimer -= Time.deltaTime;

		if (beamFadeTimer <= 0.0f)
		{
			beamFadeTimer = 0.1f;
			Color newColor = Color.white;
			newColor.a = 0.8f + Random.Range(0.0f, 0.2f);
			laserSpr.color = newColor;
		}
	} //end ManageConstantBeam

	private void ManageImpactFX()
	{
		impactFxTimer -= Time.deltaTime;
		if (impactFxTimer > 0.0f)
		{
			return;
		}

		impactFxTimer = 0.1f;
		Vector3 newScale = Vector3.one;
		// Thicker beams get a larger impact sprite; thickness 20, or any value without a case,
		// keeps scale 1.
		switch (thickness)
		{
			case 3:
				newScale.x = newScale.y = UnityEngine.Random.Range(0.2f, 0.4f);
				break;
			case 5:
				newScale.x = newScale.y = UnityEngine.Random.Range(0.4f, 0.65f);
				break;
			case 7:
				newScale.x = newScale.y = UnityEngine.Random.Range(0.65f, 0.9f);
				break;
		} //end switch

		impactSpr.scale = newScale;
	} //end Manage ImpactFX

	/// <summary>
	/// Applies angle and distance to the transform and sprites, and can be called again after those
	/// fields change. The tk2d sprite scale stretches the beam along x without scaling the
	/// transform, so the impact sprite's local position is not stretched with it.
	/// </summary>
	public void UpdateBeam()
	{
		beamAngle.z = angle;
		rot.eulerAngles = beamAngle;
		transform.localRotation = rot;

		beamScale.x = distance;
		laserSpr.scale = beamScale;

		// The impact point sits distance units along local x, which the rotation above points
		// along the beam; the small negative z keeps it off the beam's depth.
		Vector3 impactPos = Vector2.right * distance;
		impactPos.z = -0.001f;
		impactSpr.transform.localPosition = impactPos;
	} //end UpdateBeam

	/// <summary>
	/// A thickness or color outside the listed cases leaves the sprite the prefab already has.
	/// </summary>
	private void SetLaserSprite()
	{
		switch (thickness)
		{
			case 3:
				switch (color)
				{
					case eColor.RED:
						laserSpr.SetSprite("LaserBeam_3px/red");
						break;
					case eColor.BLUE:
						laserSpr.SetSprite("LaserBeam_3px/blue");
						break;
					case eColor.YELLOW:
						laserSpr.SetSprite("LaserBeam_3px/yellow");
						break;
				} //end switch
				break;
			case 5:
				switch (color)
				{
					case eColor.RED:
						laserSpr.SetSprite("LaserBeam_5px/red");
						break;
					case eColor.BLUE:
						laserSpr.SetSprite("LaserBeam_5px/blue");
						break;
					case eColor.YELLOW:
						laserSpr.SetSprite("LaserBeam_5px/yellow");
						break;
				} //end switch
				break;
			case 7:
				switch (color)
				{
					case eColor.RED:
						laserSpr.SetSprite("LaserBeam_7px/red");
						break;
					case eColor.BLUE:
						laserSpr.SetSprite("LaserBeam_7px/blue");
						break;
					case eColor.YELLOW:
						laserSpr.SetSprite("LaserBeam_7px/yellow");
						break;
				} //end switch
				break;
			case 20:
				switch (color)
				{
					case eColor.RED:
						laserSpr.SetSprite("LaserBeam_20px/red");
						break;
					case eColor.BLUE:
						laserSpr.SetSprite("LaserBeam_20px/blue");
						break;
					case eColor.YELLOW:
						laserSpr.SetSprite("LaserBeam_20px/yellow");
						break;
				} //end switch
				break;
		}
	} //end SetLaserSprite

	/// <summary>
	/// Repeats Start's setup whenever gizmos are drawn, so the Scene view previews the sprite,
	/// angle, length and impact point from the inspector values; it does not change the color.
	/// </summary>
	void OnDrawGizmos()
	{
		laserSpr = GetComponent<tk2dSprite>();
		impactSpr = transform.Find("ImpactSpr").GetComponent<tk2dSprite>();
		SetLaserSprite();

		impactSpr.gameObject.SetActive(showImpactPoint);

		UpdateBeam();

	} //end OnDrawGizmos
}
