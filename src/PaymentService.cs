/*
 * Takes value gold from the shared Game balance only when the balance is at least value, and
 * returns whether it paid.
 */
using UnityEngine;

public static class PaymentService
{
    public static bool Pay(int value)
    {
        if (Game.Instance.Gold >= value) {
            Game.Instance.Gold -= value;
            return true;
        } else {
            return false;
        }
    }
}
