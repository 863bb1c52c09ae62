/*
 * Animates a floating text label: it rises along a quarter sine curve to a random height, then
 * fades out and destroys its object.
 */
using UnityEngine;

public class TextUpParab : MonoBehaviour 
{
	public string			Text = null;
	public Color			textColor;
	public float			textScale;

	public float			maxOffsetX;
	private float			maxOffsetY;
	private const float		ANIM_SPEED = 2.5f;

	public tk2dTextMesh 	txtMesh = null;

	private enum eFXState
	{
		RISING,
		FADING,
		END
	};
	
	private Vector3 		startPos;
	private Vector3 		offset;
	
	private float			alpha;
	
	private float			angle;
	private float			maxAngle;
	
	private eFXState 		fxState;
	
	
	void Start () 
	{
		alpha = 1.0f;
		startPos = transform.position;
		offset = Vector3.zero;
		maxAngle = Mathf.PI / 2.0f;

		// The peak height varies per label between 0.5 and 0.85.
		maxOffsetY = Random.Range(0.5f, 0.85f);
		txtMesh.text = Text;
		txtMesh.color = textColor;
		txtMesh.scale = new Vector3(textScale, textScale, 1);
		fxState = eFXState.RISING;
		
		angle = 0;
    }

    void Update() 
    {
		switch(fxState)
		{
		    case eFXState.RISING:
				// The angle reaches π/2 after about 0.63s at 2.5 per second, and the sine eases
				// the motion; for example, an angle of π/6 gives half the offsets.
				angle += ANIM_SPEED * Time.deltaTime;
				if(angle >= maxAngle)
				{
					angle = maxAngle;
					fxState = eFXState.FADING;
				}
				
			    offset.x = Mathf.Sin(angle) * maxOffsetX;
			    offset.y = Mathf.Sin(angle) * maxOffsetY;
                transform.position = startPos + offset;
			break;
			
		    case eFXState.FADING:
				// Alpha falls from 1 to 0 in 0.4s, and END destroys the object on the following
				// frame.
				alpha -= ANIM_SPEED * Time.deltaTime;
				if(alpha <= 0.0f)
				{
					alpha = 0.0f;
					fxState = eFXState.END;
				}
				
				textColor.a = alpha;
				txtMesh.color = textColor;
		    break;
			
		    case eFXState.END:
				Destroy(gameObject);
			break;
		}
    }
}
