/*
 * Tags a lobby list row with its player's actor number and name.
 */
using UnityEngine;

public class PlayerLink : MonoBehaviour
{
    
    public int playerID;
    public string playerName;
    public int textureGob;
}
