/*
 * Floats text with an icon sprite upward, fades both, then destroys the object. While rising,
 * angle grows 2.5 radians per second up to π/2, about 0.63 seconds, and the object sits sin(angle)
 * × 0.7 above its start. Fading lowers alpha from 1 at 2.5 per second, about 0.4 seconds. That
 * alpha goes to the text color and to a white tint on the icon, so the icon's own color is
 * replaced during the fade. The object is destroyed on the next frame.
 */
using UnityEngine;

public class TextUp_HPIcon : MonoBehaviour
{
	private enum eFXState
	{
		RISING,
		FADING,
		END
	}

	public string Text;
	public Color textColor;
	public float textScale;

	private const float ANIM_SPEED = 2.5f;
	private const float RISE_HEIGHT = 0.7f;
	public tk2dTextMesh txtMesh;
	public tk2dSprite iconSpr;
	private Vector3 startPos;
	private Vector3 currPos;
	private float offset;
	private float alpha = 1.0f;
	private Color iconFadeColor = Color.white;

	private float angle;
	private float maxAngle;

	private eFXState fxState;

	void Start()
	{
		alpha = 1.0f;
		startPos = transform.position;
		currPos = startPos;
		offset = 0.0f;
		maxAngle = Mathf.PI / 2.0f;

		txtMesh.text = Text;
		txtMesh.color = textColor;
		txtMesh.scale = new Vector3(textScale, textScale, textScale);

		fxState = eFXState.RISING;
		angle = 0.0f;
	}

	void Update()
	{
		switch (fxState)
		{
			case eFXState.RISING:
				angle += ANIM_SPEED * Time.deltaTime;
				if (angle >= maxAngle)
				{
					angle = maxAngle;
					fxState = eFXState.FADING;
				}
				offset = Mathf.Sin(angle) * RISE_HEIGHT;
				currPos.y = startPos.y + offset;
				transform.position = currPos;
				break;

			case eFXState.FADING:
				alpha -= ANIM_SPEED * Time.deltaTime;
				if (alpha <= 0.0f)
				{
					alpha = 0.0f;
					fxState = eFXState.END;
				}
				textColor.a = alpha;
				txtMesh.color = textColor;

				iconFadeColor.a = alpha;
				iconSpr.color = iconFadeColor;
				break;

			case eFXState.END:
				Destroy(this.gameObject);
				break;
		}
	}
}
