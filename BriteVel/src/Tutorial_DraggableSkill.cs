using UnityEngine;

/// <summary>
/// Drag icon for a skill. It removes itself and the target highlight on the first frame no drag is
/// active.
/// </summary>
public class Tutorial_DraggableSkill : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		if (!all_TouchController.drag)
		{
			Tutorial_FieldController.fieldController.longRangeCard.DisableTargetLayer ();
			Destroy (this.gameObject);
		}
	}
}
