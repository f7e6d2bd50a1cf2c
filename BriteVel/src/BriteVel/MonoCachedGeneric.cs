using UnityEngine;

namespace BriteVel
{
	/// <summary>
	/// Base for behaviours that reach for their own GameObject again and again. Awake stores the
	/// object once and gameObject hands out that stored reference. T is the subclass itself.
	/// Subclasses that override Awake call base.Awake() first, before they use gameObject.
	/// </summary>
	public abstract class MonoCachedGeneric<T> : MonoBehaviour where T : MonoCachedGeneric<T>
	{
		private GameObject cachedGameObject;

		/// <summary>
		/// The GameObject this component sits on. Before Awake has run, the first read fills the
		/// cache from the engine.
		/// </summary>
		public new GameObject gameObject
		{
			get
			{
				if (cachedGameObject == null)
				{
					cachedGameObject = base.gameObject;
				}
				return cachedGameObject;
			}
		}

		protected virtual void Awake()
		{
			cachedGameObject = base.gameObject;
		}
	}
}
