// Stand-in for Photon PUN's team utility (Photon.Pun.UtilityScripts: PunTeams, TeamExtensions) and its
// property table (ExitGames.Client.Photon.Hashtable), written for this project: the team is a player
// property, seen at once by everyone (only this client runs here).
using System.Collections.Generic;
using Photon.Realtime;

namespace ExitGames.Client.Photon
{
    /// <summary>The table a player's properties are kept in.</summary>
    public class Hashtable : Dictionary<object, object>
    {
    }
}

namespace Photon.Pun.UtilityScripts
{
    public class PunTeams
    {
        public enum Team : byte
        {
            none,
            red,
            blue
        }
    }

    public static class TeamExtensions
    {
        private const string TeamKey = "team";

        public static void SetTeam(this Player player, PunTeams.Team team)
        {
            player.Properties[TeamKey] = team;
        }

        public static PunTeams.Team GetTeam(this Player player)
        {
            object team;
            return player.Properties.TryGetValue(TeamKey, out team) ? (PunTeams.Team)team : PunTeams.Team.none;
        }
    }
}
