/*
 * Holds match state that outlives scene loads: team actor-number lists filled by the lobby,
 * launched rooms, and boat, player and cannon lists used during play. The first instance to wake
 * becomes the static instance that GetInstance returns, and later copies remove their own
 * component. While it lacks a lobby manager reference and scene 0 is active, Update looks one up
 * each frame. OnLaunchGame then copies that manager's roomToSend into rooms.
 */
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Singleton : MonoBehaviour
{

    #region Singleton & info serveur

    private static Singleton instance;

    public int numberTextureGob;
    public LaunchManagerRoom LMR;
  
    #endregion

    #region Player Lobby

    public List<int> playerInformationsT1 = new List<int>();
    public List<int> playerInformationsT2 = new List<int>();

    #endregion

    #region Gameplay List

    public List<GameObject> listBoat = new List<GameObject>();
    public List<GameObject> listPlayerB1 = new List<GameObject>();
    public List<GameObject> listPlayerB2 = new List<GameObject>();
    public List<GameObject> listPlayer = new List<GameObject>();

    public List<Room> rooms;
    public int numberRoom;

    public List<InformationData.Canon> listCanonB1 = new List<InformationData.Canon>();
    public List<InformationData.Canon> listCanonB2 = new List<InformationData.Canon>();
    public List<InformationData.Canon> listCanon = new List<InformationData.Canon>();

    public Dictionary<string, GameObject> dictioPlayerClient = new Dictionary<string, GameObject>();

    public List<Material> gobMats;

    public Dictionary<int, GameObject> dictioPlayerUIDClient = new Dictionary<int, GameObject>();

    #endregion

    private void Awake() {

        if (instance == null) {

            instance = this;

        }
        else {

            Destroy(this);

        }

    }

    private void Start() {

        // Keeps the object, and so every list here, across scene loads such as loading
        // Multiplayer.
        DontDestroyOnLoad(this);


    }


    // Update is called once per frame
    private void Update() {

        if (LMR == null) {

            if (SceneManager.GetActiveScene().buildIndex == 0) {

                // Needs an object named Chester carrying a LaunchManagerRoom in the build-index-0
                // scene.
                LMR = GameObject.Find("Chester").GetComponent<LaunchManagerRoom>();

            }

        }



    }

    #region public functions

    /// <summary>
    /// Static GetInstance Singleton serveur
    /// </summary>
    public static Singleton GetInstance() {

        return instance;

    }

    public void CheckLog(string s, GameObject g) {


    }

    public void OnLaunchGame() {

        // Called by the master client after roomToSend is built, just before the level loads.
        rooms.Add(LMR.roomToSend);

    }

    public GameObject GameObjectPhotonID(int photonID) {

        // Linear search by PhotonView ViewID, so every entry in listPlayer needs a PhotonView. If
        // nothing matches, it logs an error and returns null.
        for (int i = 0; i < listPlayer.Count; i++) {

            if (photonID == listPlayer[i].GetComponent<PhotonView>().ViewID) {

                return listPlayer[i];

            }

        }

        Debug.LogError("Pas de photonID lié à un player ! ");
        return null;
    }

    public void CleanAndResetAll() {

        // Clears the gameplay lists and both dictionaries. The team lists, rooms, numberTextureGob
        // and gobMats keep their contents.
        listBoat.Clear();
        listCanon.Clear();
        listCanonB1.Clear();
        listCanonB2.Clear();
        listPlayer.Clear();
        listPlayerB1.Clear();
        listPlayerB2.Clear();
        dictioPlayerClient.Clear();
        dictioPlayerUIDClient.Clear();

    }
    

    

    #endregion

}
