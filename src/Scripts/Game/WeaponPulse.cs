/*
 * Fires pulse shots in a spread whose size grows with the weapon level, and only while the weapon
 * faces left or right. Shoot picks the left or right offset table by facing and one of four spread
 * patterns by currentLevel. It then instantiates each shot under the scene container, with damage,
 * range and velocity taken from the base weapon's current properties. Each shot also plays the
 * sound and shows a muzzle flare that alternates between two sprites and light intensities; Update
 * hides the flare once its 0.1-second timer runs out, unless the weapon is dropping or paused.
 */
using UnityEngine;

public class WeaponPulse : BaseWeapon
{
	public tk2dSprite fireFxSprite;
	public Renderer fireFXRenderer;
	public Light fireFXLight;
	private bool fireFxVisible;
	private float fireFXTimer;
	private bool fireSprImage;
	public Transform shotStartPoint;
	private GameObject go;
	private BaseShot shot;
	/// <summary>
	/// Spawn offsets from the weapon position, one row per spread pattern (1, 2, 3 or 5 shots); the
	/// unused tail of each row is zero. shotOffsetR below is this table with X mirrored.
	/// </summary>
	private static Vector3[,] shotOffsetL = new Vector3[4, 5]
	{
		{
			new Vector3(-0.03f, 0.015f),
			Vector3.zero,
			Vector3.zero,
			Vector3.zero,
			Vector3.zero
		},
		{
			new Vector3(-0.03f, 0.065f),
			new Vector3(-0.03f, -0.035f),
			Vector3.zero,
			Vector3.zero,
			Vector3.zero
		},
		{
			new Vector3(-0.03f, 0.115f),
			new Vector3(-0.08f, 0.015f),
			new Vector3(-0.03f, -0.085f),
			Vector3.zero,
			Vector3.zero
		},
		{
			new Vector3(-0.03f, 0.165f),
			new Vector3(-0.05f, 0.115f),
			new Vector3(-0.08f, 0.015f),
			new Vector3(-0.05f, -0.085f),
			new Vector3(-0.03f, -0.135f)
		}
	};
	private static Vector3[,] shotOffsetR = new Vector3[4, 5]
	{
		{
			new Vector3(0.03f, 0.015f),
			Vector3.zero,
			Vector3.zero,
			Vector3.zero,
			Vector3.zero
		},
		{
			new Vector3(0.03f, 0.065f),
			new Vector3(0.03f, -0.035f),
			Vector3.zero,
			Vector3.zero,
			Vector3.zero
		},
		{
			new Vector3(0.03f, 0.115f),
			new Vector3(0.08f, 0.015f),
			new Vector3(0.03f, -0.085f),
			Vector3.zero,
			Vector3.zero
		},
		{
			new Vector3(0.03f, 0.165f),
			new Vector3(0.05f, 0.115f),
			new Vector3(0.08f, 0.015f),
			new Vector3(0.05f, -0.085f),
			new Vector3(0.03f, -0.135f)
		}
	};
	private Quaternion rotationQuat;
	/// <summary>
	/// Refers to shotOffsetL or shotOffsetR, chosen by facing at the start of each Shoot.
	/// </summary>
	private Vector3[,] shotOffsets;

	public override void Initialize()
	{
		if (initialized)
		{
			return;
		}
		base.Initialize();
		// Starts with the flare hidden; fireSprImage false means the first shot toggles it to true
		// and shows frame 0 at intensity 8.
		ClearFlareFX();
		fireSprImage = false;
	}

	protected override void Update()
	{
		base.Update();
		if (!isDropping && !isPaused)
		{
			// Hides the flare once its time is up; while the weapon is dropping or paused the
			// flare is left as it is.
			if (fireFxVisible && fireFXTimer <= Time.time)
			{
				ClearFlareFX();
			}
		}
	}

	protected override void Shoot()
	{
		// Front-facing directions produce no shots, no sound and no flare.
		if (lookDirection != Global.eDirection.LEFT && lookDirection != Global.eDirection.RIGHT)
		{
			return;
		}
		if (lookDirection == Global.eDirection.LEFT)
		{
			// Shot velocity is rotationQuat applied to +X, so 180 degrees about Z sends shots
			// along -X.
			rotationQuat = Quaternion.AngleAxis(180f, Vector3.forward);
		}
		else
		{
			rotationQuat = Quaternion.AngleAxis(0f, Vector3.forward);
		}
		shotOffsets = ((lookDirection == Global.eDirection.LEFT) ? shotOffsetL : shotOffsetR);
		// Integer division pairs levels onto prefabs: levels 0-1 use prefab 0, 2-3 prefab 1, 4-5
		// prefab 2. Spread size is chosen separately below, so level 2 fires two shots of prefab
		// 1.
		int prefabIndex = currentLevel / 2;
		// Level 0 fires one shot, levels 1-2 two, 3-4 three and 5 five. Any other level spawns
		// nothing but still plays the sound and flare below.
		switch (currentLevel)
		{
		case 0:
			shotSourcePosition = base.transform.position + shotOffsets[0, 0];
			go = Object.Instantiate(shotPrefabs[prefabIndex], shotSourcePosition, rotationQuat, SceneContainer.instance.transform);
			shot = go.GetComponent<BaseShot>();
			shot.playerId = character.currentStatus.playerId;
			shot.damage = GetCurrentShotDamage();
			shot.range = currentProperties.range;
			// Vector2.right.normalized is (1,0); rotating by 0 degrees at shotSpeed 3 gives a
			// velocity of (3,0,0).
			shot.velocity = rotationQuat * Vector2.right.normalized * currentProperties.shotSpeed;
			break;
		case 1:
		case 2:
			for (int i = 0; i < 2; i++)
			{
				shotSourcePosition = base.transform.position + shotOffsets[1, i];
				go = Object.Instantiate(shotPrefabs[prefabIndex], shotSourcePosition, rotationQuat, SceneContainer.instance.transform);
				shot = go.GetComponent<BaseShot>();
				shot.playerId = character.currentStatus.playerId;
				shot.damage = GetCurrentShotDamage();
				shot.range = currentProperties.range;
				shot.velocity = rotationQuat * Vector2.right.normalized * currentProperties.shotSpeed;
			}
			break;
		case 3:
		case 4:
			for (int k = 0; k < 3; k++)
			{
				shotSourcePosition = base.transform.position + shotOffsets[2, k];
				go = Object.Instantiate(shotPrefabs[prefabIndex], shotSourcePosition, rotationQuat, SceneContainer.instance.transform);
				shot = go.GetComponent<BaseShot>();
				shot.playerId = character.currentStatus.playerId;
				shot.damage = GetCurrentShotDamage();
				shot.range = currentProperties.range;
				shot.velocity = rotationQuat * Vector2.right.normalized * currentProperties.shotSpeed;
			}
			break;
		case 5:
			for (int j = 0; j < 5; j++)
			{
				shotSourcePosition = base.transform.position + shotOffsets[3, j];
				// At level 5 the top shot (index 0) tilts 4 degrees upward and the bottom shot
				// (index 4) 4 degrees downward. For left facing, 176 and 184 degrees mirror the
				// same fan.
				switch (j)
				{
				case 0:
					if (lookDirection == Global.eDirection.LEFT)
					{
						rotationQuat = Quaternion.AngleAxis(176f, Vector3.forward);
					}
					else
					{
						rotationQuat = Quaternion.AngleAxis(4f, Vector3.forward);
					}
					break;
				case 4:
					if (lookDirection == Global.eDirection.LEFT)
					{
						rotationQuat = Quaternion.AngleAxis(184f, Vector3.forward);
					}
					else
					{
						rotationQuat = Quaternion.AngleAxis(-4f, Vector3.forward);
					}
					break;
				// Middle shots fly straight; rotationQuat must be reset here because the index-0
				// iteration changed it.
				default:
					if (lookDirection == Global.eDirection.LEFT)
					{
						rotationQuat = Quaternion.AngleAxis(180f, Vector3.forward);
					}
					else
					{
						rotationQuat = Quaternion.AngleAxis(0f, Vector3.forward);
					}
					break;
				}
				go = Object.Instantiate(shotPrefabs[prefabIndex], shotSourcePosition, rotationQuat, SceneContainer.instance.transform);
				shot = go.GetComponent<BaseShot>();
				shot.playerId = character.currentStatus.playerId;
				shot.damage = GetCurrentShotDamage();
				shot.range = currentProperties.range;
				shot.velocity = rotationQuat * Vector2.right.normalized * currentProperties.shotSpeed;
			}
			break;
		}
		myAudioSource.PlayOneShot(shotSound, shotVolume * SoundManager.instance.fxMasterVolume);
		fireFXTimer = Time.time + 0.1f;
		fireFXRenderer.enabled = true;
		fireFXLight.enabled = true;
		fireFxVisible = true;
		// Toggled on every shot, so the flare alternates frame 0 at intensity 8 with frame 1 at
		// intensity 4.
		fireSprImage = !fireSprImage;
		if (fireSprImage)
		{
			fireFxSprite.SetSprite("Pulse_fire_A/0");
			fireFXLight.intensity = 8f;
		}
		else
		{
			fireFxSprite.SetSprite("Pulse_fire_A/1");
			fireFXLight.intensity = 4f;
		}
	}

	protected override void SetCurrentAnimation()
	{
		// Acts only when the facing changes, so the animation is not restarted on every call.
		if (lookDirection != lastLookDirection)
		{
			lastLookDirection = lookDirection;
			switch (lookDirection)
			{
			case Global.eDirection.RIGHT:
				spriteAnim.Play("Pulse");
				base.transform.localScale = Vector3.one;
				break;
			case Global.eDirection.LEFT:
				spriteAnim.Play("Pulse");
				// Negative X scale mirrors the weapon and every child transform under it.
				base.transform.localScale = new Vector3(-1f, 1f, 1f);
				break;
			case Global.eDirection.FRONT:
			case Global.eDirection.FRONT_SHAW:
				spriteAnim.Play("Pulse_front");
				base.transform.localScale = Vector3.one;
				break;
			}
		}
	}

	/// <summary>
	/// Clearing fireFxVisible stops Update from calling this again until the next shot.
	/// </summary>
	protected override void ClearFlareFX()
	{
		fireFXRenderer.enabled = false;
		fireFXLight.enabled = false;
		fireFxVisible = false;
	}
}
