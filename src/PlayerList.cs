/*
 * Looks up a player's position in players by key, returning the first match or -1.
 */
using UnityEngine;

public class PlayerList : MonoBehaviour
{
    public KeyValueObject[] players;

    public int GetPlayerIndex(string key)
    {
        for (int i = 0; i < players.Length; i++)
        {
            // string.Compare with no comparison type compares using the current culture.
            if (string.Compare(players[i].key, key) == 0)
            {
                return i;
            }
        }

        return -1;
    }
}
