/*
 * Shows a message. For a nonzero price it writes coin as the after value and coin minus price as
 * the before value, so 100 and 30 give 100c and 70c.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shop_LoadMessage : MonoBehaviour {

    [SerializeField]
    private Text Message;

    [SerializeField]
    private Text CoinBefore;

    [SerializeField]
    private Text CoinAfter;

    public void LoadMessage(string message, int coin = 0, int price = 0)
    {
        Message.text = message;
        if (price != 0)
        {
            CoinAfter.text = coin + "c";
            CoinBefore.text = (coin - price) + "c";
        }
    }
}
