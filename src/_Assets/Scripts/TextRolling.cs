/*
 * Shows text that plays the Anim_RollingText animation, then fades it and destroys the object.
 * Start copies the text, color and scale into the mesh. Once the animation stops playing, fadeTime
 * climbs 0.75 per second, so the fade lasts about 1.33 seconds, and fadeCurve maps it to the
 * text's alpha. The object is destroyed one frame after the fade ends.
 */
using UnityEngine;

public class TextRolling : MonoBehaviour
{
	private enum eFXState
	{
		ROLLING,
		FADING,
		END

	}

	public string Text;
	public Color textColor;
	public float textScale;
	public AnimationCurve fadeCurve;

	public tk2dTextMesh txtMesh;
	public Animation myAnimation;
	private float fadeTime;
	private eFXState currentState;

	void Start()
	{
		fadeTime = 0;

		txtMesh.text = Text;
		txtMesh.color = textColor;
		txtMesh.scale = new Vector3(textScale, textScale, 1.0f);
		myAnimation.Play("Anim_RollingText");

		currentState = eFXState.ROLLING;
	}

	void Update()
	{
		switch (currentState)
		{
			case eFXState.ROLLING:
				if (myAnimation.isPlaying == false)
				{
					currentState = eFXState.FADING;
				}
				break;
			case eFXState.FADING:
				fadeTime += 0.75f * Time.deltaTime;
				if (fadeTime >= 1.0f)
				{
					fadeTime = 1.0f;
					currentState = eFXState.END;
				}

				textColor.a = fadeCurve.Evaluate(fadeTime);
				txtMesh.color = textColor;
				break;
			case eFXState.END:
				Destroy(this.gameObject);
				break;
		}
	} //end Update
} //end TextRolling
