// Stand-in for Photon PUN's Photon.Realtime types (Player, RoomInfo, Room, RoomOptions), written for this
// project: plain data kept by the in-process server in PhotonNetwork.
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Pun;

namespace Photon.Realtime
{
    public class Player
    {
        internal readonly Hashtable Properties = new Hashtable();
        internal Room room;

        internal Player(string nickName, bool isLocal)
        {
            NickName = nickName;
            IsLocal = isLocal;
            ActorNumber = -1;
        }

        public string NickName { get; set; }

        /// <summary>Number in the current room, given in joining order from 1; -1 outside a room.</summary>
        public int ActorNumber { get; internal set; }

        public bool IsLocal { get; }

        public bool IsMasterClient
        {
            get { return room != null && room.master == this; }
        }

        // How the example's inspect shows a view's Owner.
        public override string ToString()
        {
            return "#" + ActorNumber + " '" + NickName + "'";
        }
    }

    /// <summary>A room as the lobby lists it: a copy taken when the server sent it.</summary>
    public class RoomInfo
    {
        internal string name;
        internal int maxPlayers;
        internal int playerCount;
        internal bool isOpen = true;
        internal bool isVisible = true;
        internal bool removed;

        public string Name
        {
            get { return name; }
        }

        public int PlayerCount
        {
            get { return playerCount; }
        }

        /// <summary>0 means no limit.</summary>
        public int MaxPlayers
        {
            get { return maxPlayers; }
        }

        public bool IsOpen
        {
            get { return isOpen; }
        }

        public bool IsVisible
        {
            get { return isVisible; }
        }

        public bool RemovedFromList
        {
            get { return removed; }
        }

        internal RoomInfo Copy()
        {
            return new RoomInfo
            {
                name = name, maxPlayers = maxPlayers, playerCount = playerCount,
                isOpen = isOpen, isVisible = isVisible, removed = removed,
            };
        }
    }

    /// <summary>A room on the server; PhotonNetwork.CurrentRoom is the one the local player is in.</summary>
    public class Room : RoomInfo
    {
        internal readonly List<Player> players = new List<Player>();
        internal Player master;
        internal int nextActorNumber = 1;

        public new bool IsOpen
        {
            get { return isOpen; }
            set
            {
                isOpen = value;
                PhotonNetwork.RoomChanged(this);
            }
        }

        public new bool IsVisible
        {
            get { return isVisible; }
            set
            {
                isVisible = value;
                PhotonNetwork.RoomChanged(this);
            }
        }

        internal bool IsFull
        {
            get { return maxPlayers > 0 && players.Count >= maxPlayers; }
        }

        public override string ToString()
        {
            return "Room '" + Name + "' " + PlayerCount + "/" + MaxPlayers;
        }
    }

    public class RoomOptions
    {
        public bool IsOpen = true;
        public bool IsVisible = true;
        /// <summary>0 means no limit.</summary>
        public int MaxPlayers;
    }
}
