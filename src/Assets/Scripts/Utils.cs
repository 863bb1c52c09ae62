using UnityEngine;

public static class Utils
{
	// Gira el objeto en Z hacia targetAngle a speed grados por segundo y devuelve el ángulo actual
	public static float moveTowardsAngle(GameObject go, float targetAngle, float speed)
	{
		float angle = Mathf.MoveTowardsAngle(go.transform.eulerAngles.z, targetAngle, speed * Time.deltaTime);
		go.transform.eulerAngles = new Vector3(0f, 0f, angle);
		return angle;
	}

	public static bool FastApproximately(float a, float b, float threshold = 0.01f)
	{
		// Absolute difference without Mathf.Abs. The test is inclusive, so a difference exactly
		// equal to threshold counts as equal.
		return ((a - b) < 0f ? ((a - b) * -1f) : (a - b)) <= threshold;
	}

	public static Vector2 PerpendicularClockwise(Vector2 vector)
	{
		// Rotates 90° clockwise, so (1, 0) becomes (0, -1). Length is kept.
		return new Vector2(vector.y, -vector.x);
	}

	// Fisher-Yates
	public static void Shuffle(int[] array)
	{
		for (int i = array.Length - 1; i > 0; i--)
		{
			// The int overload of Random.Range excludes its max, so j covers 0..i inclusive, as
			// Fisher-Yates needs.
			int j = Random.Range(0, i + 1);
			int temp = array[i];
			array[i] = array[j];
			array[j] = temp;
		}
	}
}
