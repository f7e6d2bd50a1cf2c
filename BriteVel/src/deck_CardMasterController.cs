/*
 * Keeps one deck_CardMasterController alive across scene loads, reached through
 * Cardmastercontroller; any later copy destroys its own GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class deck_CardMasterController : MonoBehaviour {

    public static deck_CardMasterController Cardmastercontroller { get; private set; }

    void Awake()
    {
        if (Cardmastercontroller != null && Cardmastercontroller != this)
        {
            Destroy(gameObject);
            return;
        }
        Cardmastercontroller = this;
        DontDestroyOnLoad(gameObject);
    }
}
