// Stand-in for the device's app store (in-app purchases with real money), not rebuilt: it takes
// no payment and answers every purchase as unpaid, unless a test sets Paid for its own call.
using System;

namespace Billing
{
    public static class Store
    {
        /// <summary>What the store answers; only a test sets it.</summary>
        public static bool Paid;

        public static void Buy(string product, Action<bool> done)
        {
            UnityEngine.Debug.Log("Store: purchase of " + product + " " + (Paid ? "paid" : "not paid"));
            done(Paid);
        }
    }
}
