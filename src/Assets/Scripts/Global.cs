/*
 * Holds shared enums for directions, players, damage, colors, sizes, item states, screen options
 * and input ids, plus small helpers for angles, direction vectors and two-decimal rounding.
 */
using UnityEngine;

public static class Global
{
	public enum eDirection {
		NONE,
		UP,
		UP_RIGHT,
		RIGHT,
		DOWN_RIGHT,
		DOWN,
		DOWN_LEFT,
		LEFT,
		UP_LEFT,
		FRONT,
		BACK,
		FRONTLEFT,
		FRONT_SHAW
	}
	
	public enum ePlayerId {
		/// <summary>
		/// NONE is -1, so PLAYER1 starts at 0.
		/// </summary>
		NONE = -1,
		PLAYER1,
		PLAYER2,
		ENEMY,
		ANY
	}

	public enum eDamageType {
		GENERIC,
		BALLISTIC_SHOT,
		ENERGY_SHOT,
		EXPLOSIVE,
		FIRE,
		ACID,
		ELECTRIC,
		DISRUPTER,
		NORMAL,
		HARPOON,
		POISON,
		ICE,
		SIMPLE_ENERGY,
		WAVE,
		MELEE,
		ARC_PULSE,
		POWER_GLOVE
	}

	public enum eColor {
		NONE,
		BLACK,
		WHITE,
		RED,
		GREEN,
		BLUE,
		YELLOW,
		ORANGE,
		BROWN,
		GREY
	}

	public enum eSize {
		NONE,
		SMALL,
		MEDIUM,
		BIG
	}
	
	// States for items and elements of the maps
	public enum eItemState
	{
		NONE,
		CLOSE,
		CLOSING,
		CLOSED,
		OPEN,
		OPENING,
		COLLECTED,
		DESTROYED,
		ACTIVATED,
		ON,
		OFF,
		BREAKING,
		ACTIVE,
		FREE,
		START_CARRY,
		CARRYING,
		ENTERING_RECYCLER,
		SET_TO_DESTROY,
		SPAWNING
	}

	public enum eScreenMode {
		FULLSCREEN,
		WINDOW,
	}
	
	public enum eScreenSize {
		STRETCH,
		ZOOM_1X,
		ZOOM_2X,
		ZOOM_3X,
	}
	
	// Rewired action ids
	public enum GAMEPLAY_AXIS {
		VERTICAL = 0,
		HORIZONTAL = 1
	}
	
	/// <summary>
	/// These ids share one numbering with the axis enums: 0 and 1 are the gameplay axes, 8 and 9
	/// the menu axes.
	/// </summary>
	public enum ACTION_ID {
		JETPACK = 2,
		FIRE1 = 3,
		FIRE2 = 4,
		ACTION = 5,
		MAP = 6,
		PAUSE = 7,
		ACCEPT = 10,
		CANCEL = 11,
		JUMP = 12
	}
	
	public enum MENU_AXIS {
		HORIZONTAL = 8,
		VERTICAL = 9
	}
	
	
	public struct BasicRigidbodyBackup {
		public Vector2 velocity;
		public float angularVelocity;
		public bool isKinematic;
		
		public void Reset() {
			velocity.Set(0f,0f);
			angularVelocity = 0f;
			isKinematic = false;
		}
	}


	/// <summary>
	/// Vector2.Angle gives 0 to 180, and a negative cross-product z marks a clockwise turn, which
	/// becomes 360 minus the angle. From right to down, 90 becomes 270.
	/// </summary>
	public static float Angle360(Vector2 from, Vector2 to) {	//Angle from 0º to 360º
		float angle= Vector2.Angle(from, to);
		Vector3 cross= Vector3.Cross(from, to);
		if(cross.z < 0) angle= 360 - angle;
		return angle;
	}

	/// <summary>
	/// Measured counterclockwise from Vector2.right, with a negative y mirroring the angle, so
	/// (0,-1) gives 270.
	/// </summary>
	public static float Angle360(Vector2 vector) {	//Angle from 0º to 360º
		float angle= Vector2.Angle(Vector2.right, vector);
		if(vector.y < 0) angle= 360 - angle;
		return angle;
	}

	/// <summary>
	/// Diagonals are normalized to length 1, about (0.707, 0.707). NONE, FRONT, BACK and the other
	/// non-compass values return Vector2.zero.
	/// </summary>
	public static Vector2 GetVectorForDirection(Global.eDirection direction) {
		switch (direction) {
			case Global.eDirection.UP: 			return Vector2.up;
			case Global.eDirection.UP_RIGHT: 	return new Vector2(1f,1f).normalized;
			case Global.eDirection.RIGHT: 		return Vector2.right;
			case Global.eDirection.DOWN_RIGHT:	return new Vector2(1f,-1f).normalized;
			case Global.eDirection.DOWN:		return Vector2.down;
			case Global.eDirection.DOWN_LEFT:	return new Vector2(-1f,-1f).normalized;
			case Global.eDirection.LEFT:		return Vector2.left;
			case Global.eDirection.UP_LEFT:	return new Vector2(-1f,1f).normalized;
		}
		return Vector2.zero;
	}

	/// <summary>
	/// Rotates Vector2.right by the angle in degrees around z, so 90 gives about (0,1), the inverse
	/// of the single-argument Angle360.
	/// </summary>
	public static Vector2 GetVectorForAngle(float angle) {
		Vector2 result = Quaternion.AngleAxis(angle, Vector3.forward) * Vector3.right;
		return result;
	}
	
	public static float RoundDecimals(float value)
	{
		// Rounds to two decimals: 1.236 becomes 1.24.
		return (Mathf.Round(value * 100f) / 100f);
	}
	
	public static Vector2 RoundDecimals(Vector2 value)
	{
		return (new Vector2(Mathf.Round(value.x * 100f) / 100f, Mathf.Round(value.y * 100f) / 100f));
	}
	
	public static Vector3 RoundDecimals(Vector3 value)
	{
		// Only x and y are rounded; z passes through unchanged.
		return (new Vector3(Mathf.Round(value.x * 100f) / 100f, Mathf.Round(value.y * 100f) / 100f, value.z));
	}
}
