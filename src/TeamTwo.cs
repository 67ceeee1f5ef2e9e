/*
 * Counts Team2's living bots; the scene sets the count, and AI.TakeDamage lowers it.
 */
using UnityEngine;

public class TeamTwo : MonoBehaviour
{
    public int bots;

    public void BotDied()
    {
        bots--;
        print("Team2 bots left: " + bots);
    }
}
