/*
 * Sets up a match from the master client. It registers boats and cannons in the shared Singleton,
 * takes network ownership of them, and spawns one player per room member at the team's spawn
 * points. Each spawn is announced through SendInfo, so every client files the player under its
 * boat. ObservePlayerNetworkController then makes the master's player observe both boats'
 * rigidbodies. Each frame the master spawns the hull damage effects the boats have queued, and
 * every 120 seconds it clears the buffered RPCs of all players.
 */
using Photon.Pun;
using System.Collections.Generic;
using UnityEngine;

public class NetworkController : MonoBehaviourPunCallbacks
{
    private InformationData data;
    private Singleton singleton;
    private int numberRoom;
    private int numberT1;
    private int numberT2;
    private GameObject player;
    private GameObject mainCamera;
    private GameObject[] ships;
    private GameObject master;
    /// <summary>
    /// One struct is reused: each branch below overwrites its fields and Add stores a copy, so the
    /// list entries stay separate.
    /// </summary>
    private InformationData.Canon canon;

    // Start is called before the first frame update
    void Start()
    {
        data = InformationData.GetInstance();
        singleton = Singleton.GetInstance();

        // Runs on every client before anything is registered, so the SendInfo adds start from
        // emptied lists.
        singleton.CleanAndResetAll();

        // Only the master registers boats and cannons and spawns players; other clients learn of
        // players only through SendInfo.
        if (PhotonNetwork.IsConnected && PhotonNetwork.IsMasterClient)
        {
            
            ships = GameObject.FindGameObjectsWithTag("Ship");

            for (int i = 0; i < ships.Length; i++)
            {
                singleton.listBoat.Add(ships[i]);
                // Only direct children tagged Canon count; a boat whose name contains "1" fills
                // the first team's list, and any other boat fills the second.
                for (int j = 0; j < ships[i].transform.childCount; j++)
                {
                    if (ships[i].transform.GetChild(j).gameObject.CompareTag("Canon"))
                    {
                        
                        if (ships[i].name.Contains("1"))
                        {
                            canon.canon = ships[i].transform.GetChild(j).gameObject;
                            canon.munition = 6;
                            canon.munitionMax = 6;
                            canon.timerRestart = 2;
                            canon.isReloading = true;
                            canon.moveX = 0;
                            canon.moveY = 0;
                            // Find searches only direct children, so CC_Socle must be a child of
                            // the cannon and CC_CanonPivot a child of CC_Socle.
                            canon.pivotSocle = ships[i].transform.GetChild(j).Find("CC_Socle");
                            canon.pivotCanon = canon.pivotSocle.Find("CC_CanonPivot");
                            singleton.listCanonB1.Add(canon);
                            singleton.listCanon.Add(canon);
                        }
                        else
                        {
                            canon.canon = ships[i].transform.GetChild(j).gameObject;
                            canon.munition = 6;
                            canon.munitionMax = 6;
                            canon.timerRestart = 2;
                            canon.isReloading = false;
                            canon.moveX = 0;
                            canon.moveY = 0;
                            canon.pivotSocle = ships[i].transform.GetChild(j).Find("CC_Socle");
                            canon.pivotCanon = canon.pivotSocle.Find("CC_CanonPivot");
                            singleton.listCanonB2.Add(canon);
                            singleton.listCanon.Add(canon);
                        }
                    }
                }
                ships[i].GetComponent<PhotonView>().TransferOwnership(PhotonNetwork.MasterClient);
            }

            for (int i = 0;i < singleton.listCanonB1.Count; i++)
            {
                singleton.listCanonB1[i].canon.GetComponent<PhotonView>().TransferOwnership(PhotonNetwork.MasterClient);
            }


            for (int i = 0; i < singleton.listCanonB2.Count; i++)
            {
                singleton.listCanonB2[i].canon.GetComponent<PhotonView>().TransferOwnership(PhotonNetwork.MasterClient);
            }

            // Matches the Photon room to the Singleton room record by name; if nothing matches,
            // numberRoom stays 0.
            for (int i = 0; i < singleton.rooms.Count; i++)
            {
                if (PhotonNetwork.CurrentRoom.Name == singleton.rooms[i].rName)
                {
                    numberRoom = i;
                    
                    numberT1 = singleton.rooms[i].team1.Count-1;
                    numberT2 = singleton.rooms[i].team1.Count;
                    
                }
            }

            // Player i of team 1 spawns at spawnPointsShipA[i], so that array needs at least as
            // many entries as the team has players; team 2 uses spawnPointsShipB the same way.
            for (int i = 0; i < singleton.rooms[numberRoom].team1.Count; i++)
            {
              
                    player = PhotonNetwork.Instantiate(data.playerPrefab.name, data.spawnPointsShipA[i].position, Quaternion.identity);
                    // SendInfo carries the boat number, view ID and name; ownership of the spawned
                    // player then stays with the master.
                    GetComponent<PhotonView>().RPC("SendInfo", RpcTarget.All, 1, player.GetComponent<PhotonView>().ViewID, singleton.rooms[numberRoom].team1[i].playerName);
                    player.GetComponent<PhotonView>().TransferOwnership(PhotonNetwork.MasterClient);
            }

            for (int i = 0; i < singleton.rooms[numberRoom].team2.Count; i++)
            {

                player = PhotonNetwork.Instantiate(data.playerPrefab.name, data.spawnPointsShipB[i].position, Quaternion.identity);
              
                    GetComponent<PhotonView>().RPC("SendInfo", RpcTarget.All, 2, player.GetComponent<PhotonView>().ViewID, singleton.rooms[numberRoom].team2[i].playerName);
                    player.GetComponent<PhotonView>().TransferOwnership(PhotonNetwork.MasterClient);
            }

            

           // Queued after every SendInfo, so receivers have already set master if one player's
           // name equals the master's nickname.
           this.GetComponent<PhotonView>().RPC("ObservePlayerNetworkController", RpcTarget.All);
        }
        
        
    }

    [PunRPC]
    private void SendInfo(int indexBateau,int indexPlayer,string name)
    {
        Debug.LogWarning("Je rentre dedans et je suis : " + name);
        // On the master, RpcTarget.All runs the call locally at once, so player is still the
        // object just spawned; other clients find it by view ID among Player-tagged objects.
        if(!PhotonNetwork.IsMasterClient)
        {
            GameObject[] playersClient;
            playersClient = GameObject.FindGameObjectsWithTag("Player");
            GameObject[] canonsClient;
            canonsClient = GameObject.FindGameObjectsWithTag("Canon");

            for(int i = 0;i < playersClient.Length;i++)
            {
                if (playersClient[i].GetComponent<PhotonView>().ViewID == indexPlayer)
                    player = playersClient[i];
            }

            

        }
        if(indexBateau == 2)
        {
            player.GetComponent<ControllerNetworkPlayer>().boatAssign = data.boat2Prefab;
        }
        else
        {
            player.GetComponent<ControllerNetworkPlayer>().boatAssign = data.boat1Prefab;

        }
        // The player is parented to the assigned boat reference, with X and Z position and all
        // rotation frozen, so it can move only vertically under physics.
        player.transform.parent = player.GetComponent<ControllerNetworkPlayer>().boatAssign.transform;
        player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;

        player.name = name;


        if (indexBateau == 2)
        {
            singleton.listPlayerB2.Add(player);
        }
        else
        {
            singleton.listPlayerB1.Add(player);
        }

        singleton.listPlayer.Add(player);
        // Dictionary.Add throws on a repeated key, so player names and view IDs must be unique
        // within the match.
        singleton.dictioPlayerClient.Add(player.name, player);
        singleton.dictioPlayerUIDClient.Add(player.GetComponent<PhotonView>().ViewID, player);

       
            if (name.Equals(PhotonNetwork.MasterClient.NickName))
            {
                master = player;
            }
     

    }

    [PunRPC]
    private void ObservePlayerNetworkController()
    {
        // Every client adds both boats' rigidbody views to the master player's observed
        // components.
        master.GetComponent<PhotonView>().ObservedComponents.Add(data.boat2Prefab.GetComponent<PhotonRigidbodyView>());
        master.GetComponent<PhotonView>().ObservedComponents.Add(data.boat1Prefab.GetComponent<PhotonRigidbodyView>());
    }


    // Update is called once per frame
    void Update()
    {
        InstantiateNetworkFXDegats();
        ResetRPCALL();
    }

    private float timerResetRPC;

    private void ResetRPCALL()
    {
        // Only the master counts time; once more than 120 seconds have passed, it clears every
        // registered player's RPC buffer and restarts the count.
        if(PhotonNetwork.IsMasterClient)
        if (timerResetRPC > 120)
        {
                for (int i = 0; i < singleton.listPlayer.Count; i++)
                    PhotonNetwork.OpCleanRpcBuffer(singleton.listPlayer[i].GetPhotonView());
            timerResetRPC = 0;
        }
        else
        {
            timerResetRPC += Time.deltaTime;
        }
    }

    private void InstantiateNetworkFXDegats()
    {
        if (PhotonNetwork.IsMasterClient)
        {
            for (int j = 0; j < singleton.listBoat.Count; j++)
            {
                // A networked damage effect is spawned at each queued hull point and parented to
                // the boat, and the point is then removed from the queue.
                for (int i = 0; i < singleton.listBoat[j].GetComponent<ControllerBoat>().degatsList.Count; i++)
                {
                    GameObject particle = PhotonNetwork.Instantiate("FX_Degats_Coque", singleton.listBoat[j].GetComponent<ControllerBoat>().degatsList[i], Quaternion.identity);
                    particle.transform.parent = singleton.listBoat[j].transform;
                    singleton.listBoat[j].GetComponent<ControllerBoat>().degatsList.Remove(singleton.listBoat[j].GetComponent<ControllerBoat>().degatsList[i]);
                }
            } 
        }
    }

    public override void OnJoinedRoom()
    {

    }

    public override void OnPlayerEnteredRoom(Photon.Realtime.Player newPlayer)
    {

    }

}
