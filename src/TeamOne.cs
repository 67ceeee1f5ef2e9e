/*
 * Counts Team1's living bots; the scene sets the count, and AI.TakeDamage lowers it.
 */
using UnityEngine;

public class TeamOne : MonoBehaviour
{
    public int bots;

    public void BotDied()
    {
        bots--;
        print("Team1 bots left: " + bots);
    }
}
