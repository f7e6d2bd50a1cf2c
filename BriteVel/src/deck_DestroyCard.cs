using UnityEngine;

/// <summary>
/// Sits on the duplicate that deck_RemoveCard spawns; its DeleteDuplicate finds it here.
/// </summary>
public class deck_DestroyCard : MonoBehaviour {

    // destroy the duplicate card
    public void DestroyDuplicate()
    {
        Destroy(gameObject);
    }

}
