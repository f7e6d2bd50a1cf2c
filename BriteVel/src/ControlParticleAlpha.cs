using UnityEngine;
using DG.Tweening;

/// <summary>
/// Sits on a particle effect that is switched on and off, such as the discard vortex. The effect
/// can be shrunk away with ScaleParticles, and every time it is switched on again it starts at
/// the scale it had when the scene loaded.
/// </summary>
public class ControlParticleAlpha : MonoBehaviour
{
	private Vector3 originalScale = Vector3.one;
	private Tween scaleTween;

	void Awake()
	{
		originalScale = transform.localScale;
	}

	void OnEnable()
	{
		if (scaleTween != null)
		{
			scaleTween.Kill();
			scaleTween = null;
		}
		transform.localScale = originalScale;
	}

	/// <summary>
	/// Scales the effect to scale times its original size over duration seconds. For example,
	/// 0.003 over 0.2 s closes the discard vortex just before it is switched off.
	/// </summary>
	public void ScaleParticles(float scale, float duration)
	{
		if (scaleTween != null)
		{
			scaleTween.Kill();
		}
		scaleTween = transform.DOScale(originalScale * scale, duration);
	}
}
