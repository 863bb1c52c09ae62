/*
 * Filters damage sent to an object before forwarding it through sendDamageDelegate. SendDamage
 * checks, in order, the destroyed flag, a missing delegate, unbreakable, enemy-shot handling,
 * per-type block flags and factors, then a repeated shot ID. A rejected hit either returns
 * silently or calls the shot's ManageHit with zero and true. SetObjectDestroyed turns later
 * SendDamage calls into no-ops.
 */
using UnityEngine;

public class HitInterface : MonoBehaviour
{
	public delegate void SendDamageDelegate(float damageValue, Global.eDamageType damageType = Global.eDamageType.GENERIC, BaseShot shot = null, Global.ePlayerId playerId = Global.ePlayerId.NONE);
	public delegate void SendInstantKillDelegate();
	
	public enum eDamageManagement {
		IGNORE, //No gestiona los disparos de enemigos (NO los bloquea)
		ALLOW,  //Permite los disparos de enemigos
		BLOCK   //Bloquea los disparos de enemigos para que no hagan daño
	}

	public bool blockGeneric = false;
	public bool blockBallisticShot = false;
	public bool blockEnergyShot = false;
	public bool blockFire = false;
	public bool blockExplosive = false;
	public bool blockAcid = false;
	public bool blockElectric = false;
	public bool blockDisrupter = false;
	public bool unbreakable = false;
	/// <summary>
	/// When true, a shot with a positive ID equal to the last accepted ID is rejected.
	/// </summary>
	public bool manageShotIDs = true;

	public eDamageManagement enemyDamageManagement = eDamageManagement.IGNORE;

	/// <summary>
	/// The factor fields start at 0, so a factor left unset reduces that damage type to 0. Damage
	/// of 10 with a factor of 1.5 becomes 15.
	/// </summary>
	public float genericDmgFactor;
	public float ballisticShotDmgFactor;
	public float energyShotDmgFactor;
	public float fireDmgFactor;
	public float explosiveDmgFactor;
	public float acidDmgFactor;
	public float electricDmgFactor;
	public float disrupterDmgFactor;

	public SendDamageDelegate sendDamageDelegate;
	public SendInstantKillDelegate sendInstantKillDelegate;

	/// <summary>
	/// Only the most recent accepted ID is kept, so shots A, B, A each pass.
	/// </summary>
	private int lastShotID;

	private bool objectDestroyed;


	public void SendDamage (float damageValue, Global.eDamageType damageType = Global.eDamageType.GENERIC, BaseShot shot = null, Global.ePlayerId playerId = Global.ePlayerId.NONE) {
		// Once destroyed, the shot is not answered at all.
		if (objectDestroyed) {
			return;
		}
		if (sendDamageDelegate != null) {
			if (unbreakable) {
				if(shot) {
					shot.ManageHit (0, true);
				}
				return;
			}
			// ALLOW falls through to the type checks.
			if (shot && shot.playerId == Global.ePlayerId.ENEMY) {
				switch (enemyDamageManagement) {
				case eDamageManagement.IGNORE:
					return;
				case eDamageManagement.BLOCK:
					shot.ManageHit(0, true);
					return;
				}
			}
			// Types without a case here (NORMAL, HARPOON, POISON, ICE and others) pass with their
			// damage unscaled.
			switch (damageType) {
				case Global.eDamageType.GENERIC:
					// Blocked generic damage returns without calling ManageHit, unlike the other
					// blocked types.
					if (blockGeneric) {
						return;
					} else {
						damageValue *= genericDmgFactor;
					}
					break;
				case Global.eDamageType.BALLISTIC_SHOT:
					if (blockBallisticShot) {
						if (shot) {
							shot.ManageHit (0f, true);
						}
						return;
					} else {
						damageValue *= ballisticShotDmgFactor;
					}
					break;
				case Global.eDamageType.ENERGY_SHOT:
					if (blockEnergyShot) {
						if (shot) {
							shot.ManageHit (0f, true);
						}
						return;
					} else {
						damageValue *= energyShotDmgFactor;
					}
					break;
				case Global.eDamageType.EXPLOSIVE:
					if (blockExplosive) {
						if (shot) {
							shot.ManageHit (0f, true);
						}
						return;
					} else {
						damageValue *= explosiveDmgFactor;
					}
					break;
				case Global.eDamageType.FIRE:
					if (blockFire) {
						if (shot) {
							shot.ManageHit (0f, true);
						}
						return;
					} else {
						damageValue *= fireDmgFactor;
					}
					break;
				case Global.eDamageType.ACID:
					if (blockAcid) {
						if (shot) {
							shot.ManageHit (0f, true);
						}
						return;
					} else {
						damageValue *= acidDmgFactor;
					}
					break;
				case Global.eDamageType.ELECTRIC:
					if (blockElectric) {
						if (shot) {
							shot.ManageHit (0f, true);
						}
						return;
					} else {
						damageValue *= electricDmgFactor;
					}
					break;
				case Global.eDamageType.DISRUPTER:
					if (blockDisrupter) {
						if (shot) {
							shot.ManageHit (0f, true);
						}
						return;
					} else {
						damageValue *= disrupterDmgFactor;
					}
					break;
			}

			//Añadido para controlar el hecho que una misma explosión pueda hacer daño repetido a un barril sólo llamando 1 sola vez a SendDamage() :
			if (manageShotIDs) {
				// Runs after the block checks, so blocked shots never update lastShotID. IDs of 0
				// or below skip this check.
				if(shot && shot.shotID > 0){
					if (shot.shotID != lastShotID) {
						lastShotID = shot.shotID;
					}
					else {
						shot.ManageHit (0f, true);	//Lo reseteamos
						return;
					}
				}
			}

			sendDamageDelegate.Invoke(damageValue, damageType, shot, playerId);
		} else {
			// Without a delegate, a shot is still answered with ManageHit(0, true).
			if(shot) {
				shot.ManageHit (0, true);
			}
		}

	}

	public void SendInstantKill () {
		if (sendInstantKillDelegate != null) {
			sendInstantKillDelegate.Invoke();
		}
	}

	public void SetObjectDestroyed(bool state = true) {
		objectDestroyed = state;
	}

}
