/*
 * Sets up a networked match. On the master client it finds the current Photon room in the
 * Singleton's room list, spawns one networked player per team member, and hands each player object
 * and the main camera's view to that member. Each spawn is announced through the SendInfo RPC,
 * which every client uses to name the player object, attach it to its team's boat, restrict its
 * movement and point the local camera at the local player. The master also keeps the spawned
 * objects in the Singleton's per-boat lists.
 */
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviourPunCallbacks
{
    public Text debugText;
    int switchBato = 0;
    private Vector3 randomPoint1 = new Vector3(0, 0, 0);
    private Vector3 randomPoint2 = new Vector3(-2, -2, 19);

    /// <summary>
    /// Holds the room list and the per-boat player lists. It is fetched in Awake so it is ready
    /// before Start runs.
    /// </summary>
    private Singleton s;

    [SerializeField]
    private GameObject playerPrefab;

    private GameObject player;
    private GameObject mainCamera;
    private int numberRoom;
    private int numberT1;
    private int numberT2;
    public GameObject boat1;
    public GameObject boat2;

    private void Awake()
    {
        this.s = Singleton.GetInstance();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Only the master client spawns players; other clients learn about them through the
        // network and the SendInfo RPC.
        if (PhotonNetwork.IsConnected)
        {
            if (PhotonNetwork.IsMasterClient)
            {
                GameObject[] ship = GameObject.FindGameObjectsWithTag("Ship");
                for (int i = 0; i < ship.Length; i++)
                {
                    
                    
                }

                // The current Photon room is matched by name. If no entry matches, numberRoom
                // stays 0 and the first room's teams are used.
                for (int j = 0; j < s.rooms.Count; j++)
                {
                    if (PhotonNetwork.CurrentRoom.Name == s.rooms[j].rName)
                    {
                        numberRoom = j;
                        numberT1 = s.rooms[j].team1.Count - 1;
                        numberT2 = s.rooms[j].team1.Count;
                    }
                }
                for (int i = 0; i < s.rooms[numberRoom].team1.Count; i++)
                {
                    // Each team member is found by its actor number, whatever the order it joined in.
                    Player member = System.Array.Find(PhotonNetwork.PlayerList, p => p.ActorNumber == s.rooms[numberRoom].team1[i].playerID);
                    {
                        this.player = PhotonNetwork.Instantiate(this.playerPrefab.name, randomPoint1, Quaternion.identity, 0);
                        // With RpcTarget.All, PUN runs SendInfo on the sender at once, so on the
                        // master this.player is still the object just spawned. The arguments are
                        // the team index, the new view ID and the member's nickname.
                        GetComponent<PhotonView>().RPC("SendInfo", RpcTarget.All, 1, this.player.GetComponent<PhotonView>().ViewID, member.NickName);
                        // Ownership moves to the member so that member's client drives the player.
                        // The main camera's view is handed over too, so after the loops it belongs
                        // to the last member handled.
                        this.player.GetComponent<PhotonView>().TransferOwnership(member);
                        Camera.main.GetComponent<PhotonView>().TransferOwnership(member);
                        Debug.Log("Nombre Joueur Team 1 : " + member.NickName);
                        this.player.name = member.NickName;
                        s.listPlayerB1.Add(this.player);
                        
                    }
                }

                for (int i = 0; i < s.rooms[numberRoom].team2.Count; i++)
                {
                    Player member = System.Array.Find(PhotonNetwork.PlayerList, p => p.ActorNumber == s.rooms[numberRoom].team2[i].playerID);
                    Debug.Log("Nombre Joueur Team 2 : " + i + numberT1);
                    // Team 2 follows the same steps, using randomPoint2 and team index 2.
                    this.player = PhotonNetwork.Instantiate(this.playerPrefab.name, randomPoint2, Quaternion.identity, 0);
                    GetComponent<PhotonView>().RPC("SendInfo", RpcTarget.All, 2, this.player.GetComponent<PhotonView>().ViewID, member.NickName);
                    Debug.Log("Nombre Joueur Team 2 : " + member.NickName + " : " + numberT2 + i);
                    this.player.GetComponent<PhotonView>().TransferOwnership(member);
                    Camera.main.GetComponent<PhotonView>().TransferOwnership(member);
                    this.player.name = member.NickName;
                    s.listPlayerB2.Add(this.player);
                }
                
                GameObject[] player = GameObject.FindGameObjectsWithTag("Player");
                for (int i = 0; i < player.Length; i++)
                {
                    
                }

            }
            
            
        }
    }
    /// <summary>
    /// Runs on every client for each spawned player. The master already holds the object in
    /// this.player, while other clients look it up by view ID.
    /// </summary>
    [PunRPC]
    void SendInfo(int indexBateau, int indexPlayer, string name)
    {
        if (!PhotonNetwork.IsMasterClient)
        {
            GameObject[] listplayer = GameObject.FindGameObjectsWithTag("Player");

            for (int i = 0; i < listplayer.Length; i++)
            {
                // Non-master clients find the object by the view ID sent by the master and rename
                // it to the owner's nickname. If nothing matches, this.player keeps its previous
                // value.
                if (listplayer[i].GetComponent<PhotonView>().ViewID == indexPlayer)
                {
                    this.player = listplayer[i];
                    this.player.name = name;
                }
            }

        }
        // Team index 2 picks boat2; any other value, including 1, picks boat1.
        if (indexBateau == 2)
        {
            this.player.GetComponent<ControllerPlayer>().boat = boat2;

        }
        else
        {
            this.player.GetComponent<ControllerPlayer>().boat = boat1;

        }  
        // Parenting to the boat makes the player move with it. The constraints freeze all rotation
        // and the X and Z position, leaving only the Y position free for physics.
        this.player.transform.parent = this.player.GetComponent<ControllerPlayer>().boat.transform;
        this.player.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
        this.player.GetComponent<ControllerPlayer>().cam = Camera.main.transform;
        // Each client's camera follows its own player only.
        if (name == PhotonNetwork.LocalPlayer.NickName)
        {
            Camera.main.GetComponent<ControllerCamera>().playerGood = this.player;
        }
        Debug.Log(this.player.name + "CameraSet");

        

    }

    // Update is called once per frame
    void Update()
    {

        // Only the master fills the per-boat lists, so only the master logs them, every frame.
        if (PhotonNetwork.IsMasterClient)
        {
            for (int i = 0; i < s.listPlayerB1.Count; i++)
            {
                Debug.Log("Bateau1 : " + s.listPlayerB1[i].gameObject.name );
            }
            for (int i = 0; i < s.listPlayerB2.Count; i++)
            {
                Debug.Log("Bateau2 : " + s.listPlayerB2[i].gameObject.name);
            }
        }

    }
    public override void OnJoinedRoom()
    {
    }
    public override void OnPlayerEnteredRoom(Player newPlayer)
    {
    }
}
