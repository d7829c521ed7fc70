/*
 * Serializable record of a room's name and the player rows of its two teams.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Room 
{
    public string rName;
    public int NumberRoom;
    public List< PlayerLink > team1 = new List<PlayerLink>(); 
    public List< PlayerLink > team2 = new List<PlayerLink>();


}
