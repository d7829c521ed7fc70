// Stand-in for Photon PUN's scene-side types (Photon.Pun: PhotonView, MonoBehaviourPun,
// MonoBehaviourPunCallbacks, PunRPC, RpcTarget, IPunObservable, PhotonStream, PhotonMessageInfo,
// PhotonRigidbodyView, GetPhotonView), written for this project. RPCs run through PhotonNetwork.
using System;
using System.Collections.Generic;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute
    {
    }

    public enum RpcTarget
    {
        All,
        MasterClient,
        AllBuffered
    }

    public interface IPunObservable
    {
        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
    }

    /// <summary>Values written by a view's owner and read in the same order by the others. Only this
    /// client runs here, so no stream is ever made.</summary>
    public class PhotonStream
    {
        private readonly Queue<object> values = new Queue<object>();

        public bool IsWriting { get; }

        public void SendNext(object value)
        {
            values.Enqueue(value);
        }

        public object ReceiveNext()
        {
            return values.Dequeue();
        }
    }

    public struct PhotonMessageInfo
    {
    }

    /// <summary>A networked object's identity: its id, its owner, and the way RPCs reach it.</summary>
    public class PhotonView : MonoBehaviour
    {
        private static int lastSceneViewId;

        public List<Component> ObservedComponents = new List<Component>();

        private int viewId;
        private Player owner;

        /// <summary>Scene views are numbered from 1 as they wake; PhotonNetwork.Instantiate numbers its own.</summary>
        public int ViewID
        {
            get
            {
                EnsureId();
                return viewId;
            }
        }

        /// <summary>The player owning the view; a scene view nobody took belongs to the master client.</summary>
        public Player Owner
        {
            get { return owner ?? PhotonNetwork.MasterClient; }
        }

        public int OwnerActorNr
        {
            get { return Owner == null ? 0 : Owner.ActorNumber; }
        }

        public bool IsMine
        {
            get { return Owner != null && Owner.IsLocal; }
        }

        public void TransferOwnership(Player newOwner)
        {
            owner = newOwner;
        }

        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            PhotonNetwork.Rpc(this, methodName, target, parameters ?? new object[0]);
        }

        private void Awake()
        {
            EnsureId();
        }

        /// <summary>Gives the view its id the first time it is needed on a live object.</summary>
        internal void EnsureId()
        {
            if (viewId != 0 || gameObject.IsPrefab)
            {
                return;
            }
            if (PhotonNetwork.instantiating)
            {
                viewId = PhotonNetwork.NextInstantiatedViewId();
                owner = PhotonNetwork.LocalPlayer;
            }
            else
            {
                viewId = ++lastSceneViewId;
            }
        }
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        private PhotonView view;

        public PhotonView photonView
        {
            get
            {
                if (view == null || view.gameObject != gameObject)
                {
                    view = GetComponent<PhotonView>();
                }
                return view;
            }
        }
    }

    /// <summary>Hears the network's callbacks while enabled; each does nothing unless overridden.</summary>
    public class MonoBehaviourPunCallbacks : MonoBehaviourPun
    {
        public virtual void OnEnable()
        {
            PhotonNetwork.AddCallbackTarget(this);
        }

        public virtual void OnDisable()
        {
            PhotonNetwork.RemoveCallbackTarget(this);
        }

        public virtual void OnConnected()
        {
        }

        public virtual void OnConnectedToMaster()
        {
        }

        public virtual void OnLeftLobby()
        {
        }

        public virtual void OnRoomListUpdate(List<RoomInfo> roomList)
        {
        }

        public virtual void OnJoinedRoom()
        {
        }

        public virtual void OnJoinRandomFailed(short returnCode, string message)
        {
        }

        public virtual void OnLeftRoom()
        {
        }

        public virtual void OnPlayerEnteredRoom(Player newPlayer)
        {
        }

        public virtual void OnPlayerLeftRoom(Player otherPlayer)
        {
        }
    }

    /// <summary>Marks a body whose motion the owner shares; nothing to share with only this client.</summary>
    public class PhotonRigidbodyView : MonoBehaviour
    {
    }

    public static class PunExtensions
    {
        public static PhotonView GetPhotonView(this GameObject go)
        {
            return go.GetComponent<PhotonView>();
        }
    }
}
