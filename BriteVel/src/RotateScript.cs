/*
 * Rotates its transform every physics step about an axis picked by rotationDirection. The speed is
 * given in degrees per second per axis component.
 */
using UnityEngine;
using DG.Tweening;

public class RotateScript: MonoBehaviour {

	public float rotationSpeed = 250f;
	public RotationDirection rotationDirection = RotationDirection.TopRight;


	private void FixedUpdate()
	{
		// A direction not listed here leaves the transform still.
		switch (rotationDirection)
		{
			case RotationDirection.Backward:
			// In FixedUpdate, Time.deltaTime returns the fixed timestep. With a speed of 250 and a
			// step of 0.02, each step turns 5 degrees.
			transform.Rotate(Vector3.up * rotationSpeed * Time.deltaTime);
			break;
			case RotationDirection.Forward:
			transform.Rotate(Vector3.down * rotationSpeed * Time.deltaTime);
			break;
			case RotationDirection.Right:
			// Diagonal cases combine three axis components, each scaled by the same per-step
			// angle, into one Euler rotation.
			transform.Rotate(Vector3.up * -rotationSpeed * Time.deltaTime + Vector3.right * -rotationSpeed * Time.deltaTime+ Vector3.forward * -rotationSpeed * Time.deltaTime);
			break;       
			case RotationDirection.Left:
			transform.Rotate(Vector3.up * rotationSpeed * Time.deltaTime + Vector3.left * -rotationSpeed * Time.deltaTime + Vector3.forward * rotationSpeed * Time.deltaTime );
			break;        
			case RotationDirection.TopRight:
			// Vector3.down times a negative speed is the same as a positive turn about up.
			transform.Rotate(Vector3.down * -rotationSpeed * Time.deltaTime + Vector3.right * rotationSpeed * Time.deltaTime + Vector3.forward * -rotationSpeed * Time.deltaTime);
			break;
			case RotationDirection.BtmRight:
			transform.Rotate(Vector3.down * rotationSpeed * Time.deltaTime + Vector3.right * -rotationSpeed * Time.deltaTime + Vector3.forward * rotationSpeed * Time.deltaTime);
			break;
		}
	}
}
