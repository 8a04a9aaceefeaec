/*
 * Spins a loading icon by turning it 30 degrees clockwise every timeGap seconds, keeping the angle
 * within 0 to 359.
 */
using UnityEngine;

public class WaitRoll : MonoBehaviour
{
	float timeToChange;
	int angle;

	public float timeGap = 0.05f;

	void Update()
	{
		timeToChange += Time.unscaledDeltaTime;

		if( timeToChange >= timeGap ) 
		{
			angle -= 30;
			
			if (angle < 0)
				angle += 360;
			
			transform.eulerAngles = new Vector3(0f, 0f, angle);
			// Subtracting the gap instead of resetting to zero keeps the timing from drifting.
			timeToChange -= timeGap;
		}
	}
}
