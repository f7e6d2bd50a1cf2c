using UnityEngine;
using UnityEngine.UI;

/// <summary>
	/// OnGUI methords for managing Reporter.
	/// </summary>
public class ReporterGUI: MonoBehaviour
{
	private Reporter reporter;

	void Awake ()
	{
		// Needs a Reporter component on this GameObject, or OnGUI throws every frame.
		reporter = this.gameObject.GetComponent<Reporter> ();
	}

	void OnGUI ()
	{
		reporter.OnGUIDraw ();
	}
}
