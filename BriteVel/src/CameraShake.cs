using UnityEngine;
using DG.Tweening;

/// <summary>
/// Shakes the camera it sits on. match_UiController looks for it on the main camera and calls
/// Shake with a length and a strength step; each step maps to seconds and world units below.
/// </summary>
public class CameraShake : MonoBehaviour
{
	[Header("Length in seconds")]
	public float shortTime = 0.2f;
	public float middleTime = 0.4f;
	public float longTime = 0.8f;
	public float willItStopTime = 2f;

	[Header("Strength in world units")]
	public float softStrength = 0.05f;
	public float middleStrength = 0.15f;
	public float strongStrength = 0.3f;
	public float destroyScreenStrength = 0.6f;

	/// <summary>
	/// How many times per second the camera changes direction.
	/// </summary>
	public int vibrato = 20;

	/// <summary>
	/// Completing a running shake first puts the camera back at its rest position, so shakes that
	/// overlap never drift the camera. An Invalid length or strength does not shake.
	/// </summary>
	public void Shake(ShakeLength length, ShakeStrength strength)
	{
		float duration = GetDuration(length);
		float amount = GetStrength(strength);

		if (duration <= 0f || amount <= 0f)
		{
			return;
		}

		transform.DOComplete();
		transform.DOShakePosition(duration, amount, vibrato);
	}

	private float GetDuration(ShakeLength length)
	{
		switch (length)
		{
			case ShakeLength.Short:
				return shortTime;
			case ShakeLength.Middle:
				return middleTime;
			case ShakeLength.Long:
				return longTime;
			case ShakeLength.WillItStop:
				return willItStopTime;
			default:
				return 0f;
		}
	}

	private float GetStrength(ShakeStrength strength)
	{
		switch (strength)
		{
			case ShakeStrength.Soft:
				return softStrength;
			case ShakeStrength.Middle:
				return middleStrength;
			case ShakeStrength.Strong:
				return strongStrength;
			case ShakeStrength.DestroyScreen:
				return destroyScreenStrength;
			default:
				return 0f;
		}
	}
}
