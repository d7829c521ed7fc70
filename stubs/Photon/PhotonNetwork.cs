// Stand-in for Photon PUN's PhotonNetwork (Photon.Pun), written for this project: one local client
// against a server kept in this process. Calls change the client's state at once; the callbacks they
// cause reach every enabled MonoBehaviourPunCallbacks at the start of the next frame, in the service's
// order. RPCs run at once on this client when their target includes it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Photon.Pun.UtilityScripts;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Photon.Pun
{
    public static class PhotonNetwork
    {
        // Error codes the service answers failed room operations with.
        private const short GameIdAlreadyExists = 32766;
        private const short GameFull = 32765;
        private const short GameClosed = 32764;
        private const short GameDoesNotExist = 32758;
        private const short NoRandomMatchFound = 32760;

        internal static readonly List<Room> rooms = new List<Room>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static bool instantiating;

        private static readonly List<MonoBehaviourPunCallbacks> targets = new List<MonoBehaviourPunCallbacks>();
        private static readonly List<Action<MonoBehaviourPunCallbacks>> pending = new List<Action<MonoBehaviourPunCallbacks>>();
        private static readonly Dictionary<int, List<(string, object[])>> rpcBuffer = new Dictionary<int, List<(string, object[])>>();
        private static int lastInstantiatedViewId;

        static PhotonNetwork()
        {
            LocalPlayer = new Player("", true);
            Engine.FrameBegin += DeliverCallbacks;
        }

        public static Player LocalPlayer { get; }

        public static string NickName
        {
            get { return LocalPlayer.NickName; }
            set { LocalPlayer.NickName = value; }
        }

        public static bool AutomaticallySyncScene { get; set; }

        public static bool IsConnected { get; private set; }

        public static bool IsConnectedAndReady
        {
            get { return IsConnected; }
        }

        public static string ServerAddress
        {
            // A fixed "localhost" while connected, where PUN gives the address of the server the
            // client is actually connected to.
            get { return IsConnected ? "localhost" : ""; }
        }

        public static bool InLobby { get; private set; }

        public static Room CurrentRoom { get; private set; }

        public static bool InRoom
        {
            get { return CurrentRoom != null; }
        }

        public static Player[] PlayerList
        {
            get { return InRoom ? CurrentRoom.players.OrderBy(p => p.ActorNumber).ToArray() : new Player[0]; }
        }

        public static Player MasterClient
        {
            get { return InRoom ? CurrentRoom.master : null; }
        }

        public static bool IsMasterClient
        {
            get { return LocalPlayer.IsMasterClient; }
        }

        public static bool ConnectUsingSettings()
        {
            if (IsConnected)
            {
                Debug.LogWarning("ConnectUsingSettings: already connected.");
                return false;
            }
            IsConnected = true;
            Queue(t => t.OnConnected());
            Queue(t => t.OnConnectedToMaster());
            return true;
        }

        public static bool JoinLobby()
        {
            if (!OnMaster("JoinLobby") || InLobby)
            {
                return false;
            }
            // Unlike PUN, which calls OnJoinedLobby once the lobby is joined, this queues no
            // OnJoinedLobby; only the room list update follows.
            InLobby = true;
            List<RoomInfo> list = rooms.Select(r => r.Copy()).ToList();
            Queue(t => t.OnRoomListUpdate(new List<RoomInfo>(list)));
            return true;
        }

        public static bool LeaveLobby()
        {
            if (!InLobby)
            {
                return false;
            }
            InLobby = false;
            Queue(t => t.OnLeftLobby());
            return true;
        }

        public static bool CreateRoom(string roomName, RoomOptions roomOptions)
        {
            if (!OnMaster("CreateRoom"))
            {
                return false;
            }
            if (FindRoom(roomName) != null)
            {
                // PUN also calls OnCreateRoomFailed with this code; this stub only logs the
                // failure.
                LogFailure("CreateRoom", GameIdAlreadyExists, "A game with the specified id already exists.");
                return true;
            }
            // A null roomOptions throws here, where PUN accepts null and creates the room with
            // default options.
            Room room = new Room { name = roomName, maxPlayers = roomOptions.MaxPlayers, isOpen = roomOptions.IsOpen, isVisible = roomOptions.IsVisible };
            rooms.Add(room);
            // PUN calls OnCreatedRoom on the creating client before OnJoinedRoom; here only
            // OnJoinedRoom is queued.
            return Join(room);
        }

        public static bool JoinRoom(string roomName)
        {
            if (!OnMaster("JoinRoom"))
            {
                return false;
            }
            Room room = FindRoom(roomName);
            string refusal = room == null ? "Game does not exist" : !room.IsOpen ? "Game closed" : room.IsFull ? "Game full" : null;
            if (refusal != null)
            {
                short code = room == null ? GameDoesNotExist : !room.IsOpen ? GameClosed : GameFull;
                // PUN also calls OnJoinRoomFailed with this code and message; this stub only logs
                // the failure.
                LogFailure("JoinRoom", code, refusal);
                return true;
            }
            return Join(room);
        }

        public static bool JoinRandomRoom()
        {
            if (!OnMaster("JoinRandomRoom"))
            {
                return false;
            }
            Room room = rooms.FirstOrDefault(r => r.IsOpen && r.IsVisible && !r.IsFull);
            if (room == null)
            {
                LogFailure("JoinRandomRoom", NoRandomMatchFound, "No match found");
                Queue(t => t.OnJoinRandomFailed(NoRandomMatchFound, "No match found"));
                return true;
            }
            return Join(room);
        }

        /// <summary>Leaves the room and goes back to the master server.</summary>
        public static bool LeaveRoom(bool becomeInactive = true)
        {
            if (!InRoom)
            {
                Debug.LogError("LeaveRoom: not in a room.");
                return false;
            }
            Room room = CurrentRoom;
            CurrentRoom = null;
            rpcBuffer.Clear();
            Leave(room, LocalPlayer);
            Queue(t => t.OnLeftRoom());
            Queue(t => t.OnConnectedToMaster());
            return true;
        }

        public static void LoadLevel(string levelName)
        {
            // Loads the scene on this client only, whatever AutomaticallySyncScene says, where
            // PUN, with that flag set on the master client, also makes the other clients in the
            // room load it.
            SceneManager.LoadScene(levelName);
        }

        /// <summary>Clones the prefab registered under that name, its views owned by the local player.</summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0)
        {
            GameObject prefab;
            // Prefabs come only from those registered through PhotonServer.RegisterPrefab, not
            // from Resources as with PUN's default pool. Unlike PUN, there is no check that the
            // client is in a room, and the group argument is ignored.
            if (!prefabs.TryGetValue(prefabName, out prefab))
            {
                Debug.LogError("PhotonNetwork.Instantiate: no prefab named '" + prefabName + "' was registered.");
                return null;
            }
            bool outer = instantiating;
            instantiating = true;
            GameObject go;
            try
            {
                go = UnityEngine.Object.Instantiate(prefab, position, rotation, null);
                // Views on inactive objects did not wake: they get their ids here.
                foreach (PhotonView view in go.GetComponentsInChildren<PhotonView>(true))
                {
                    view.EnsureId();
                }
            }
            finally
            {
                instantiating = outer;
            }
            return go;
        }

        public static void Destroy(GameObject go)
        {
            // There is no ownership check here, where PUN refuses to destroy an object that the
            // client neither owns nor controls as master client.
            foreach (PhotonView view in go.GetComponentsInChildren<PhotonView>(true))
            {
                rpcBuffer.Remove(view.ViewID);
            }
            UnityEngine.Object.Destroy(go);
        }

        /// <summary>Drops the buffered RPCs of that view.</summary>
        public static void OpCleanRpcBuffer(PhotonView view)
        {
            rpcBuffer.Remove(view.ViewID);
        }

        // The local player enters the room; OnJoinedRoom follows.
        private static bool Join(Room room)
        {
            Enter(room, LocalPlayer);
            Queue(t => t.OnJoinedRoom());
            return true;
        }

        internal static int NextInstantiatedViewId()
        {
            return Math.Max(LocalPlayer.ActorNumber, 1) * 1000 + ++lastInstantiatedViewId;
        }

        internal static void AddCallbackTarget(MonoBehaviourPunCallbacks target)
        {
            if (!targets.Contains(target))
            {
                targets.Add(target);
            }
        }

        internal static void RemoveCallbackTarget(MonoBehaviourPunCallbacks target)
        {
            targets.Remove(target);
        }

        internal static Room FindRoom(string roomName)
        {
            return rooms.FirstOrDefault(r => r.Name == roomName);
        }

        /// <summary>Puts a player in a room: the next actor number, master if first.</summary>
        internal static void Enter(Room room, Player player)
        {
            player.ActorNumber = room.nextActorNumber++;
            player.room = room;
            room.players.Add(player);
            if (room.master == null)
            {
                room.master = player;
            }
            if (player.IsLocal)
            {
                InLobby = false;
                CurrentRoom = room;
            }
            RoomChanged(room);
        }

        /// <summary>Takes a player out of a room; the room goes when empty, the lowest actor becomes master.</summary>
        internal static void Leave(Room room, Player player)
        {
            room.players.Remove(player);
            player.room = null;
            if (player.IsLocal)
            {
                player.ActorNumber = -1;
            }
            if (room.master == player)
            {
                room.master = room.players.OrderBy(p => p.ActorNumber).FirstOrDefault();
            }
            if (room.players.Count == 0)
            {
                rooms.Remove(room);
                room.removed = true;
            }
            RoomChanged(room);
        }

        /// <summary>Tells the lobby, if this client is in it, about a room that changed.</summary>
        internal static void RoomChanged(Room room)
        {
            room.playerCount = room.players.Count;
            if (InLobby)
            {
                RoomInfo info = room.Copy();
                Queue(t => t.OnRoomListUpdate(new List<RoomInfo> { info }));
            }
        }

        /// <summary>The client logs a failed operation, as Photon's client does.</summary>
        private static void LogFailure(string operation, short code, string message)
        {
            Debug.LogError(operation + " failed: " + message + " (" + code + ")");
        }

        internal static void Queue(Action<MonoBehaviourPunCallbacks> callback)
        {
            pending.Add(callback);
        }

        private static bool OnMaster(string operation)
        {
            if (!IsConnected)
            {
                Debug.LogError(operation + ": not connected.");
                return false;
            }
            if (InRoom)
            {
                Debug.LogError(operation + ": already in a room.");
                return false;
            }
            return true;
        }

        private static void DeliverCallbacks()
        {
            if (pending.Count == 0)
            {
                return;
            }
            Action<MonoBehaviourPunCallbacks>[] due = pending.ToArray();
            pending.Clear();
            foreach (Action<MonoBehaviourPunCallbacks> callback in due)
            {
                foreach (MonoBehaviourPunCallbacks target in targets.ToArray())
                {
                    if (target == null || !targets.Contains(target))
                    {
                        continue;
                    }
                    try
                    {
                        callback(target);
                    }
                    catch (Exception e)
                    {
                        Engine.Report(e);
                    }
                }
            }
        }

        /// <summary>Runs an RPC on this client when the target includes it, and buffers it if asked.</summary>
        internal static void Rpc(PhotonView view, string methodName, RpcTarget target, object[] args)
        {
            if (!InRoom)
            {
                Debug.LogWarning("RPC '" + methodName + "' outside a room: it runs on this client only.");
            }
            else if (target == RpcTarget.AllBuffered)
            {
                List<(string, object[])> buffered;
                if (!rpcBuffer.TryGetValue(view.ViewID, out buffered))
                {
                    rpcBuffer[view.ViewID] = buffered = new List<(string, object[])>();
                }
                buffered.Add((methodName, args));
            }
            if (target != RpcTarget.MasterClient || IsMasterClient)
            {
                Execute(view, methodName, args);
            }
        }

        private static void Execute(PhotonView view, string methodName, object[] args)
        {
            bool found = false;
            foreach (MonoBehaviour behaviour in view.GetComponents<MonoBehaviour>())
            {
                if (behaviour == null)
                {
                    continue;
                }
                MethodInfo method = FindRpc(behaviour.GetType(), methodName);
                if (method == null)
                {
                    continue;
                }
                found = true;
                object[] call;
                if (!Arguments(method, args, out call))
                {
                    Debug.LogError("RPC '" + methodName + "' on '" + view.gameObject.name + "': arguments do not match " + method);
                    continue;
                }
                try
                {
                    method.Invoke(behaviour, call);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
            if (!found)
            {
                Debug.LogError("RPC '" + methodName + "': no [PunRPC] method of that name on '" + view.gameObject.name + "' (view " + view.ViewID + ").");
            }
        }

        private static MethodInfo FindRpc(Type type, string methodName)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == methodName && m.IsDefined(typeof(PunRPC), true))
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        /// <summary>The sent values as the method's arguments, arrays copied as the wire would; false when
        /// they do not fit its parameters.</summary>
        private static bool Arguments(MethodInfo method, object[] args, out object[] call)
        {
            ParameterInfo[] ps = method.GetParameters();
            call = new object[args.Length];
            if (ps.Length != args.Length)
            {
                return false;
            }
            for (int i = 0; i < args.Length; i++)
            {
                Type type = ps[i].ParameterType;
                object arg = args[i] is Array array ? array.Clone() : args[i];
                if (arg == null ? type.IsValueType : !type.IsInstanceOfType(arg))
                {
                    return false;
                }
                call[i] = arg;
            }
            return true;
        }
    }

    /// <summary>Stand-in only: what the example needs to play the server's part and the other players'.</summary>
    public static class PhotonServer
    {
        /// <summary>Makes a prefab known to PhotonNetwork.Instantiate under that name.</summary>
        public static void RegisterPrefab(string name, GameObject prefab)
        {
            PhotonNetwork.prefabs[name] = prefab;
        }

        /// <summary>A remote player creates a room (open and visible), which the lobby then lists.</summary>
        public static void AddRemoteRoom(string room, int maxPlayers, string player)
        {
            if (PhotonNetwork.FindRoom(room) != null)
            {
                Debug.LogError("PhotonServer: a room named '" + room + "' already exists.");
                return;
            }
            Room created = new Room { name = room, maxPlayers = maxPlayers };
            PhotonNetwork.rooms.Add(created);
            PhotonNetwork.Enter(created, Remote(player));
        }

        /// <summary>A remote player joins the local player's room.</summary>
        public static void RemoteJoin(string player)
        {
            Room room = PhotonNetwork.CurrentRoom;
            if (room == null)
            {
                Debug.LogError("PhotonServer: " + player + " cannot join: the local player is in no room.");
                return;
            }
            if (!room.IsOpen || room.IsFull)
            {
                Debug.Log("PhotonServer: " + player + " cannot join room '" + room.Name + "': " + (room.IsOpen ? "full" : "closed") + ".");
                return;
            }
            Player joined = Remote(player);
            PhotonNetwork.Enter(room, joined);
            PhotonNetwork.Queue(t => t.OnPlayerEnteredRoom(joined));
        }

        /// <summary>A player on another machine, whose own LaunchManagerRoom.OnJoinedRoom gives it team red.</summary>
        private static Player Remote(string player)
        {
            Player remote = new Player(player, false);
            remote.SetTeam(PunTeams.Team.red);
            return remote;
        }

        /// <summary>A remote player leaves the local player's room (or, failing that, the room it is in).</summary>
        public static void RemoteLeave(string player)
        {
            Room room = PhotonNetwork.rooms.OrderBy(r => r != PhotonNetwork.CurrentRoom).FirstOrDefault(r => r.players.Any(p => !p.IsLocal && p.NickName == player));
            if (room == null)
            {
                Debug.LogError("PhotonServer: no remote player '" + player + "' in any room.");
                return;
            }
            Player left = room.players.First(p => !p.IsLocal && p.NickName == player);
            PhotonNetwork.Leave(room, left);
            if (room == PhotonNetwork.CurrentRoom)
            {
                PhotonNetwork.Queue(t => t.OnPlayerLeftRoom(left));
            }
        }
    }
}
