/*
 * Networked player controller for a game with two boats, in which the master client decides every
 * movement. Each frame the local instance reads input and turns it into small boolean arrays or
 * absolute angles. Only changed values are sent by RPC to the master client, which stores them in
 * operation lists on the master player's component. The Master* methods run every frame on the
 * master and apply those lists to players, boats and cannons, then broadcast results with buffered
 * RPCs. State shared between players lives in the Singleton lists (listPlayer, listBoat,
 * listCanon, listPlayerB1/B2) and in sound-manager flags that limit how often feedback coroutines
 * start. PlayerState chooses which input routine runs, and Pause remembers the previous state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using UnityEngine.SceneManagement;
using System;
using FMODUnity;
using FMOD.Studio;
using UnityEngine.UI;

public class ControllerNetworkPlayer : MonoBehaviourPunCallbacks, IPunObservable
{
    /// <summary>
    /// Root of two rain effects. The particle system sits at child(0).child(0) and
    /// child(1).child(0). Start stops both, and ActiveRain starts or stops them.
    /// </summary>
    [SerializeField] GameObject FX_Rain;
    /// <summary>
    /// Boat this player belongs to. Respawn uses its SpawnPoint child, fall detection measures
    /// height against it, repairs change its ControllerBoat, and DeathNetwork compares its name
    /// with the boat that died.
    /// </summary>
    public GameObject boatAssign;

    public bool DriveBoat1;
    public bool DriveBoat2;

    GameObject CanvasEndGame;

    private Singleton singleton;

    /// <summary>
    /// World units per second. For example, a full Vertical input at 60 fps moves a player 5/60 ≈
    /// 0.083 units per frame in MasterPlayerMove.
    /// </summary>
    public float speedStandardMovement = 5.0f;
    /// <summary>
    /// Yaw speed in degrees per second, always recomputed as 100 × sensitivity. Clients send their
    /// own value with every InputSend, so the master turns each client at that client's rate.
    /// </summary>
    public float speedStandardRotation = 100.0f;
    /// <summary>
    /// Loaded in Start from the "mouseSensitivity" PlayerPrefs key, which falls back to 1 when
    /// unset.
    /// </summary>
    private float m_MouseSensitivity = 1.0f;

    /// <summary>
    /// Roughly 1/47 of a second. Start copies it into RPCTimer.
    /// </summary>
    private float timeBetweenRPC = 0.021276595f;
    /// <summary>
    /// Seconds between repair ticks. InputRepair counts repairTimer down from this value, and each
    /// expiry grants one life point to the part being repaired.
    /// </summary>
    private float repairTime = 2f;

    /// <summary>
    /// Selects which input routine Update runs. It is set by the Interact handlers, by Pause, and
    /// remotely by ReturnFinishReparation.
    /// </summary>
    public PlayerState state;
    /// <summary>
    /// Holds the state that was active before Pause so that a second Cancel press can restore it.
    /// </summary>
    public PlayerState oldState;
    private int photonID;



    private Vector3 positionTemp;

    /// <summary>
    /// Pending shot data on the master. InputCanonBallSend fills it for clients and
    /// InputPlayerShoot fills it for the master itself; MasterCanonBallInstantiate consumes it on
    /// the master's next frame.
    /// </summary>
    private Vector3 OnMasterPositionInstantiate = Vector3.zero;
    private Quaternion OnMasterRotationInstantiate = Quaternion.identity;
    private Vector3 OnMasterDirectionBoulet = Vector3.zero;

    /// <summary>
    /// Cached in Start. Its OwnerActorNr chooses this player's FMOD listener index.
    /// </summary>
    private PhotonView pv;

    /// <summary>
    /// Not read or written anywhere in this class.
    /// </summary>
    private int[] otherViewID;
    private float[,] otherInput;

    #region INPUT
    /// <summary>
    /// Raw axis values from the last InputPlayerMove. Only their sign reaches the master.
    /// </summary>
    private float m_InputHorizontal;
    private float m_InputVertical;

    /// <summary>
    /// Mouse axes read by InputCanonMove and scaled into cannon yaw (X) and pitch (Y).
    /// </summary>
    private float m_MouseXCanon;
    private float m_MouseYCanon;
    private float m_MouseX;

    private int m_PhotonID;

    #endregion

    #region LEVIER
    /// <summary>
    /// Per-frame increments that MasterBoatMove adds to a boat's iRotation, iXspeed and iYspeed for
    /// each queued boat operation. Holding forward for 100 master frames raises iXspeed by 100 ×
    /// 0.01 = 1.0.
    /// </summary>
    private float rotationLeverSpeed = 0.005f;
    private float horiPropulsionLeverSpeed = 0.01f;
    private float vertPropulsionLeverSpeed = 0.01f;

    /// <summary>
    /// Set from timeBetweenRPC in Start.
    /// </summary>
    private float RPCTimer;
   
    #endregion

    GameObject m_Player;

    #region OPERATION
    /// <summary>
    /// Scratch structs filled by the RPC handlers. Each one is then added to the master's lists;
    /// these are structs, so the list keeps its own copy.
    /// </summary>
    public OperationPlayer operation;
    public OperationBoat operationBoat;
    public OperationCanon operationCanon;
    public OperationPlayerRepair operationRepair;
    public OperationParticles operationParticles;
    #endregion

    #region LISTOP
    /// <summary>
    /// Operation queues, read only on the master player's instance. listOperation and
    /// listOperationBoat keep at most one entry per player name or boat name, and those entries are
    /// applied again every frame until replaced. Canon and repair entries are removed once applied,
    /// and particle entries are cleared each frame.
    /// </summary>
    public List<OperationCanon> listOperationCanon;
    public List<OperationPlayer> listOperation;
    public List<OperationBoat> listOperationBoat;
    public List<OperationPlayerRepair> listOperationRepair;
    public List<OperationParticles> listOperationParticles;
    #endregion

    #region STRUCT_OP
    /// <summary>
    /// One player's movement intent. Each float is -1, 0 or 1, decoded from a pair of booleans.
    /// s_StandartRotation is the sender's yaw speed, and name is the player object's name.
    /// </summary>
    public struct OperationPlayer
    {
        public float s_InputHorizontal;
        public float s_InputVertical;
        public float s_MouseX;
        public float s_StandartRotation;
        public string name;
    }
    /// <summary>
    /// One boat's lever state, decoded from a seven-entry boolean array. indexBoat holds the boat
    /// object's name, not a list index.
    /// </summary>
    public struct OperationBoat
    {
        public float s_InputHorizontal;
        public float s_InputVertical;
        public float s_VerticalProps;
        public bool s_Boost;
        public string indexBoat;
    }
    /// <summary>
    /// Absolute cannon angles in degrees, already clamped by the sender, plus the cannon object's
    /// name.
    /// </summary>
    public struct OperationCanon
    {
        public float s_mouseY;
        public float s_mouseX;
        public string s_name;
    }
    /// <summary>
    /// One repair tick: which part to repair and the PhotonView ID of the player doing it.
    /// </summary>
    public struct OperationPlayerRepair
    {
        public Repairable s_objectToRepair;
        public int s_ReceivePhotonID;
    }
    /// <summary>
    /// Particle request: the world position and the prefab name passed to ParticleManager.Play.
    /// </summary>
    public struct OperationParticles
    {
        public Vector3 s_newPosition;
        public string s_prefabName;
    }
    #endregion

    /// <summary>
    /// Scratch reference to the boat matched by name in MasterBoatMove. If no boat matches, it
    /// keeps its value from an earlier match.
    /// </summary>
    private GameObject boatMove;

    /// <summary>
    /// Seconds a player must stay more than 20 units above or below the boat before respawning, and
    /// seconds after the game ends before the master loads the menu.
    /// </summary>
    private float timerDeadMax = 5f;
    private float timerAfterDeathMax = 5f;

    private float startTime;
    private float repairTimer;

    #region PLAYER_LOCAL
    /// <summary>
    /// Found by name in Start, because player objects are named after Photon nicknames. On the
    /// master, localPlayer and masterPlayer are the same object.
    /// </summary>
    private GameObject localPlayer;
    private GameObject masterPlayer;
    /// <summary>
    /// Scratch reference reused by several master loops.
    /// </summary>
    private GameObject playerMove;

    private Vector3 latestPos;
    private Quaternion latestRot;

    /// <summary>
    /// Walk bits: 0 forward, 1 back, 2 right, 3 left, 4 mouse right, 5 mouse left. The "Old" copy
    /// holds the last values sent, so an RPC goes out only when something changes.
    /// </summary>
    private bool[] inputs = new bool[6];
    private bool[] inputsOld = new bool[6];

    /// <summary>
    /// Helm bits: 0 and 1 thrust forward/back, 2 and 3 right/left, 4 and 5 vertical propeller
    /// up/down, 6 boost on the frame Jump is pressed.
    /// </summary>
    private bool[] inputsBoat = new bool[7];
    private bool[] inputsBoatOld = new bool[7];

    /// <summary>
    /// Cannon entries are read into this field, changed, and stored back in listCanon.
    /// </summary>
    private InformationData.Canon temp;

    /// <summary>
    /// Set on the local player's instance by DeathNetwork. ConditionEndGame reads them to show the
    /// result and start the leave timer.
    /// </summary>
    public bool isWin;
    public bool isLoose;

    public bool gameEnd;

    /// <summary>
    /// When true, Interact toggles the Canon state or starts a reload; canonUse must then refer to
    /// a cannon.
    /// </summary>
    public bool OnShoot;

    /// <summary>
    /// Master-only flag telling MasterCanonBallInstantiate that a shot is waiting. A second request
    /// arriving before it is handled overwrites the first.
    /// </summary>
    private bool OnMasterInstantiateCanon;
    private string OnMasterNameCanon;
    #endregion

    #region DRIVE_BOAT

    public float localSpeed;
    #endregion

    #region CANON_VARIABLES

    /// <summary>
    /// Cannon the player is at. It is matched by name against listCanon entries, and its
    /// CC_Socle/CC_CanonPivot children supply the spawn point, camera position and sight.
    /// </summary>
    public GameObject canonUse;
    #endregion

    // parameter de mouvement du canons
    public float moveX;
    /// <summary>
    /// Client-side accumulated cannon yaw and pitch, clamped to [-45, 45] and [-45, 10]. They are
    /// sent as absolute values, so the master sets the pivots directly instead of adding deltas.
    /// </summary>
    public float moveY;

    #region INSTATIATE_BOOL
    /// <summary>
    /// Gates for the Interact handlers. OnReload is set by Interact when CanReload is true and
    /// cleared by P or by a finished reload.
    /// </summary>
    public bool OnDrive;
    public bool OnRepair;
    public bool OnReload;
    public bool CanReload;
    #endregion

    #region REPAIR

    /// <summary>
    /// Part currently being repaired. InputRepair sends only one part per tick, choosing Sail
    /// before Thruster before Generator. AddLife is raised on each tick and consumed on the master
    /// by MasterPlayerRepair.
    /// </summary>
    public bool RepairSail;
    public bool RepairThruster;
    public bool RepairGenerator;
    public bool AddLife;

    /// <summary>
    /// Repair effect returned by ParticleManager.Play. It is stopped when the repair finishes or is
    /// cancelled.
    /// </summary>
    public GameObject particleRepairActive;

    #endregion


    /// <summary>
    /// Stops MasterLeaveGame from calling LoadLevel more than once.
    /// </summary>
    public bool done;


    /// <summary>
    /// Fall countdown. It is reset to timerDeadMax whenever the player is back within 20 units of
    /// the boat's height.
    /// </summary>
    private float timerDead;
    private bool isDead;
    private float timerAfterDeath;

    #region SWITCH_CASE
    /// <summary>
    /// Pause matches no case in Update's switch, so no player input is read while paused. The
    /// Master* methods still run.
    /// </summary>
    public enum PlayerState { Free, Canon, Helm, Repair, Reload, Pause }
    /// <summary>
    /// Sent over RPC to tell the master which boat part a tick applies to.
    /// </summary>
    public enum Repairable { Sail, Thuster, Generator }
    #endregion


    /// <summary>
    /// The master sends every boat's fuel gauge to all players once this accumulator reaches 2
    /// seconds.
    /// </summary>
    private float timerCarbu;
    private float timerCarbuMax = 2f;

    /// <summary>
    /// Sound-manager singleton. Its flags hasTouched, hasWaitedForRepair and hasWaitedForNoAmmo
    /// decide when feedback sounds and coroutines may start.
    /// </summary>
    SoundManagerFMOD FMOD;

    /// <summary>
    /// Found and hidden in Start only for the local player's own object; Update toggles it with
    /// Cancel.
    /// </summary>
    GameObject settingCanva;

    private bool masterTimeReloading;
    /// <summary>
    /// Set when the input arrays differ from their last sent copies, and cleared once the RPC has
    /// gone out.
    /// </summary>
    private bool needRPC;
    private bool needRPCBoat;

    private void Start()
    {
        // Stops both rain systems, including their child systems, so the game starts dry.
        FX_Rain.transform.GetChild(0).GetChild(0).GetComponent<ParticleSystem>().Stop(true);
        FX_Rain.transform.GetChild(1).GetChild(0).GetComponent<ParticleSystem>().Stop(true);

        timerDead = timerDeadMax;
        timerAfterDeath = timerAfterDeathMax;
        RPCTimer = timeBetweenRPC;
        repairTimer = repairTime;

       
        pv = GetComponent<PhotonView>();

        m_MouseSensitivity = PlayerPrefs.GetFloat("mouseSensitivity", 1.0f);

        FMOD = SoundManagerFMOD.GetInstance();

        singleton = Singleton.GetInstance();

        // create the operation lists

        listOperation = new List<OperationPlayer>();
        listOperationBoat = new List<OperationBoat>();
        listOperationCanon = new List<OperationCanon>();
        listOperationRepair = new List<OperationPlayerRepair>();
        listOperationParticles = new List<OperationParticles>();
        
        

        // Every player object carries this component. Only the object named after the local
        // nickname keeps it enabled, so Update runs once per machine. The rest of Start still runs
        // on every copy.
        if (PhotonNetwork.LocalPlayer.NickName != gameObject.name)
        {
            GetComponent<ControllerNetworkPlayer>().enabled = false;
        }

        // Relies on player objects being named exactly after the Photon nicknames.
        localPlayer = GameObject.Find(PhotonNetwork.LocalPlayer.NickName);

        masterPlayer = GameObject.Find(PhotonNetwork.MasterClient.NickName);


        Cursor.lockState = CursorLockMode.Confined;

        StudioListener localListener = this.gameObject.GetComponent<StudioListener>();

        // Builds one listener index per entry in listPlayer, 0 to n-1, and gives the list to the
        // sound manager.
        List<int> numberListener = new List<int>();

        for (int i = 0; i < Singleton.GetInstance().listPlayer.Count; i++)
        {

            numberListener.Add(i);
        }

        FMOD.SetListener(numberListener);


        // The listener number is the owner's actor number minus one; for example, actor 2 gets
        // listener 1. If that value is not below listPlayer.Count, ListenerNumber is left
        // unchanged.
        for (int i = 0; i < numberListener.Count; i++)
        {
            if (i == pv.OwnerActorNr - 1)
            {

                localListener.ListenerNumber = i;
            }
        }

        // Leaves only the local player's StudioListener enabled, so sound is heard from that
        // player's position.
        for (int i = 0; i < Singleton.GetInstance().listPlayer.Count; i++)
        {
            if (Singleton.GetInstance().listPlayer[i].name != localPlayer.name)
            {
                Singleton.GetInstance().listPlayer[i].GetComponent<StudioListener>().enabled = false;
            }
        }




        startTime = Time.time;

        // A sensitivity of 1.5, for example, gives 150 degrees per second of yaw.
        speedStandardRotation = 100.0f * m_MouseSensitivity;

        CanvasEndGame = GameObject.Find("ConditionEndGame");


        //Setting

        if (PhotonNetwork.LocalPlayer.NickName == gameObject.name)
        {
            settingCanva = GameObject.Find("SettingsCanvas");
            settingCanva.SetActive(false);

            // Sent as AllBuffered, so players who join later also apply this player's chosen skin.
            gameObject.GetComponent<PhotonView>().RPC("ApplyMaterial", RpcTarget.AllBuffered, singleton.numberTextureGob);
        }

        //if set visible it should be visible only for the localplayer
        // hide it in normal case
        Cursor.visible = false;
    }

    void Update()
    {
        #region PAUSE
        // Cancel shows or hides the settings canvas and switches between Pause and the saved
        // state. The cursor is unlocked while paused.
        if (Input.GetButtonDown("Cancel"))
        {
            settingCanva.SetActive(!settingCanva.activeSelf);
            if (state != PlayerState.Pause)
            {
                oldState = state;
                state = PlayerState.Pause;
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;

            }
            else
            {
                state = oldState;
                Cursor.lockState = CursorLockMode.Confined;
                Cursor.visible = false;

            }
        }

        #endregion
        #region MOUVEMENT_BATEAU
        // The master eases the two angles toward the boats' iRotation. Each frame closes a
        // deltaTime fraction of the gap, about 1.7% at 60 fps. angleBateau1 follows listBoat[1]
        // and angleBateau2 follows listBoat[0], the same pairing MasterPlayerRotate uses.
        if (PhotonNetwork.IsMasterClient)
        {
            angleBateau1 = Mathf.Lerp(angleBateau1, singleton.listBoat[1].GetComponent<ControllerBoat>().iRotation, Time.deltaTime);
            angleBateau2 = Mathf.Lerp(angleBateau2, singleton.listBoat[0].GetComponent<ControllerBoat>().iRotation, Time.deltaTime);

        }

        #endregion

        // The Interact handlers run first and may change state. The master queues are applied
        // next. Only then does the routine for the current state read new input, so anything the
        // master queues itself is applied on its next frame.
        InterractWithCanons();
        InterractWithBarre();
        InteractWhitRepairable();
        MasterBoatMove();
        MasterPlayerMove();
        MasterPlayerRotate();
        MasterDeathBoat();
        MasterPlayerRepair();
        MasterCanonMove();
        MasterCanonBallInstantiate();
        MasterInstantiateParticle();


        // Each state reads only its own input. Reload runs ReloadCanon once and normally returns
        // to Free right away.
        switch (state)
        {
            case PlayerState.Free:
                InputPlayerMove();
                break;
            case PlayerState.Canon:
                InputCanonMove();
                InputPlayerShoot();
                break;
            case PlayerState.Helm:
                InputBoatMove();
                break;
            case PlayerState.Repair:
                InputRepair();
                break;
            case PlayerState.Reload:
                ReloadCanon();
                break;
        }

        // The sound manager raises hasTouched when a hit is registered; HitFeedback plays the hit
        // sound and lowers the flag.
        if (this.FMOD.hasTouched)
        {
            HitFeedback();
        }

        ConditionEndGame();


        // A player more than 20 units above or below the assigned boat counts as fallen. Returning
        // within range on any frame resets the countdown.
        if (Mathf.Abs(gameObject.transform.position.y - boatAssign.transform.position.y) > 20)
        {
            isDead = true;
        }
        else
        {
            isDead = false;
            timerDead = timerDeadMax;
        }

        if (isDead)
        {
            // The countdown needs 5 seconds in a row away from the boat; at 60 fps that is about
            // 300 frames.
            timerDead -= Time.deltaTime;

            // process respawn after dead timer
            if (timerDead <= 0)
            {
                isDead = false;
                timerDead = timerDeadMax;

                // The master moves its own player straight to the first child of the boat's
                // SpawnPoint. A client asks the master to do it through ImDead.
                if (PhotonNetwork.IsMasterClient)
                {
                    transform.position = boatAssign.transform.Find("SpawnPoint").GetChild(0).position;
                }
                else
                {
                    // send rpc 
                    gameObject.GetComponent<PhotonView>().RPC("ImDead", RpcTarget.MasterClient, gameObject.name);
                }
            }
        }

        if (PhotonNetwork.IsMasterClient)
        {
            // Every 2 seconds the master sends each boat's fuel gauge with TransmitIndicatorJauge,
            // so each player's gauge follows their own boat.
            timerCarbu += Time.deltaTime;
            if (timerCarbu >= timerCarbuMax)
            {
                for (int i = 0; i < singleton.listBoat.Count; i++)
                {
                    gameObject.GetComponent<PhotonView>().RPC("TransmitIndicatorJauge", RpcTarget.AllBuffered, singleton.listBoat[i].name, singleton.listBoat[i].GetComponent<ControllerBoat>().fuelJaugeIndicator);
                }
                timerCarbu = 0;

            }
        }
    }

    /// <summary>
    /// Called with a new sensitivity, for example from the settings UI. The new speed takes effect
    /// locally at once and reaches the master with the next InputSend.
    /// </summary>
    public void ChangeMouseSensitivity(float newSensitivity)
    {
        m_MouseSensitivity = newSensitivity;
        speedStandardRotation = 100.0f * m_MouseSensitivity;

    }

    #region RPC_INPUT_SEND

    /// <summary>
    /// Runs on the master for the sending player's object, so it uses masterPlayer to reach the one
    /// set of queues the Master* methods read. In each pair the first bit wins, so b[0] and b[1]
    /// both true gives +1. Any earlier entry for the same name is replaced, and MasterPlayerMove
    /// keeps applying the new one every frame until the next message.
    /// </summary>
    [PunRPC]
    private void InputSend(bool[] b, float r, string name)
    {

        if (b[0] == true)
        {
            operation.s_InputVertical = 1;
        }
        else if (b[1] == true)
        {
            operation.s_InputVertical = -1;
        }
        else
        {
            operation.s_InputVertical = 0;
        }

        if (b[2] == true)
        {
            operation.s_InputHorizontal = 1;
        }
        else if (b[3] == true)
        {
            operation.s_InputHorizontal = -1;
        }
        else
        {
            operation.s_InputHorizontal = 0;
        }

        if (b[4] == true)
        {
            operation.s_MouseX = 1;
        }
        else if (b[5] == true)
        {
            operation.s_MouseX = -1;
        }
        else
        {
            operation.s_MouseX = 0;
        }

        operation.s_StandartRotation = r;

        operation.name = name;

        //on vérifie que le client n'a pas envoyer une nouvel input alors que le master a pas encore traiter l'ancien
        for (int i = 0; i < masterPlayer.GetComponent<ControllerNetworkPlayer>().listOperation.Count; i++)
        {
            if (name == masterPlayer.GetComponent<ControllerNetworkPlayer>().listOperation[i].name)
            {
                masterPlayer.GetComponent<ControllerNetworkPlayer>().listOperation.RemoveAt(i);
                break;
            }
        }
        masterPlayer.GetComponent<ControllerNetworkPlayer>().listOperation.Add(operation);

    }


    /// <summary>
    /// Each message is one tick worth one life point. Entries are not merged, so several ticks can
    /// wait in the queue.
    /// </summary>
    [PunRPC]
    private void InputRepairSend(Repairable ObjectToRepair, int photonView)
    {
        operationRepair.s_objectToRepair = ObjectToRepair;
        operationRepair.s_ReceivePhotonID = photonView;
        masterPlayer.GetComponent<ControllerNetworkPlayer>().listOperationRepair.Add(operationRepair);
        Debug.Log("REPAIR RPC SEND");
    }

    /// <summary>
    /// Decoded like InputSend, with index 6 carried as the boost flag. There is one entry per boat
    /// name, so the most recent message from that boat's helm replaces the earlier one.
    /// </summary>
    [PunRPC]
    private void InputBoatSend(bool[] inputsB, string boat)
    {

        Debug.Log("RPC Boat");

        operationBoat.indexBoat = boat;

        if (inputsB[0] == true)
        {
            operationBoat.s_InputVertical = 1;
        }
        else if (inputsB[1] == true)
        {
            operationBoat.s_InputVertical = -1;
        }
        else
        {
            operationBoat.s_InputVertical = 0;
        }

        if (inputsB[2] == true)
        {
            operationBoat.s_InputHorizontal = 1;
        }
        else if (inputsB[3] == true)
        {
            operationBoat.s_InputHorizontal = -1;
        }
        else
        {
            operationBoat.s_InputHorizontal = 0;
        }

        if (inputsB[4] == true)
        {
            operationBoat.s_VerticalProps = 1;
        }
        else if (inputsB[5] == true)
        {
            operationBoat.s_VerticalProps = -1;
        }
        else
        {
            operationBoat.s_VerticalProps = 0;
        }

        operationBoat.s_Boost = inputsB[6];


        for (int i = 0; i < masterPlayer.GetComponent<ControllerNetworkPlayer>().listOperationBoat.Count; i++)
        {
            if (boat == masterPlayer.GetComponent<ControllerNetworkPlayer>().listOperationBoat[i].indexBoat)
            {//si le joueur d'envoi un input et 
             // le master à pas encore traiter l'ancien input dans la liste
             //on modifie la l'opération avec les nouveaux input sans jamais dépasser 2 l'opération d'un joueur.
                masterPlayer.GetComponent<ControllerNetworkPlayer>().listOperationBoat.RemoveAt(i);
                break;
            }
        }
        masterPlayer.GetComponent<ControllerNetworkPlayer>().listOperationBoat.Add(operationBoat);

    }


    /// <summary>
    /// Angles are absolute. On the master, every message is appended without merging and later
    /// consumed by MasterCanonMove.
    /// </summary>
    [PunRPC]
    private void InputCanonSend(float x, float y, string name)
    {

        operationCanon.s_mouseX = x;
        operationCanon.s_mouseY = y;
        operationCanon.s_name = name;

        if (PhotonNetwork.IsMasterClient)
        {
            masterPlayer.GetComponent<ControllerNetworkPlayer>().listOperationCanon.Add(operationCanon);
        }
    }

    /// <summary>
    /// Queued on the master; MasterInstantiateParticle plays every entry on the next frame and then
    /// clears the list.
    /// </summary>
    [PunRPC]
    private void InputParticleSend(Vector3 newPos, string prefabName)
    {
        operationParticles.s_newPosition = newPos;
        operationParticles.s_prefabName = prefabName;
        masterPlayer.GetComponent<ControllerNetworkPlayer>().listOperationParticles.Add(operationParticles);


    }

    /// <summary>
    /// Writes the pending shot straight into the master's fields instead of a list, so only the
    /// latest shot request per master frame survives.
    /// </summary>
    [PunRPC]
    private void InputCanonBallSend(string canonName, Vector3 position, Quaternion rotation, Vector3 direction)
    {
        masterPlayer.GetComponent<ControllerNetworkPlayer>().OnMasterInstantiateCanon = true;

        masterPlayer.GetComponent<ControllerNetworkPlayer>().OnMasterNameCanon = canonName;
        masterPlayer.GetComponent<ControllerNetworkPlayer>().OnMasterPositionInstantiate = position;
        masterPlayer.GetComponent<ControllerNetworkPlayer>().OnMasterRotationInstantiate = rotation;
        masterPlayer.GetComponent<ControllerNetworkPlayer>().OnMasterDirectionBoulet = direction;
    }

    /// <summary>
    /// The string chooses which sound-manager call plays at the given position. Any other string
    /// plays nothing.
    /// </summary>
    [PunRPC]
    void PlaySound(string manager, Vector3 vTr)
    {

        if (manager == "Shoot")
        {

            this.FMOD.PlayCanon(vTr);
        }
        else if (manager == "Repair")
        {

            this.FMOD.PlayRepair(vTr);
        }
        else if (manager == "NoAmmo")
        {

            this.FMOD.PlayNoAmmo(vTr);
        }

    }
    #endregion
    #region RPC_OUTPUT_SEND 

    /// <summary>
    /// Broadcast to every machine when a client's repaired part reaches its maximum. The named
    /// player's repair flag is cleared, their state returns to Free and their effect stops.
    /// </summary>
    [PunRPC]
    void ReturnFinishReparation(string name, Repairable ObjectToRepair)
    {
        for (int i = 0; i < singleton.listPlayer.Count; i++)
        {
            if (singleton.listPlayer[i].name == name)
            {
                if (ObjectToRepair == Repairable.Sail)
                {
                    singleton.listPlayer[i].GetComponent<ControllerNetworkPlayer>().RepairSail = false;
                    singleton.listPlayer[i].GetComponent<ControllerNetworkPlayer>().state = PlayerState.Free;
                    ParticleManager.Stop(singleton.listPlayer[i].GetComponent<ControllerNetworkPlayer>().particleRepairActive);
                }

                if (ObjectToRepair == Repairable.Thuster)
                {
                    singleton.listPlayer[i].GetComponent<ControllerNetworkPlayer>().RepairThruster = false;
                    singleton.listPlayer[i].GetComponent<ControllerNetworkPlayer>().state = PlayerState.Free;
                    ParticleManager.Stop(singleton.listPlayer[i].GetComponent<ControllerNetworkPlayer>().particleRepairActive);
                }

                if (ObjectToRepair == Repairable.Generator)
                {
                    singleton.listPlayer[i].GetComponent<ControllerNetworkPlayer>().RepairGenerator = false;
                    singleton.listPlayer[i].GetComponent<ControllerNetworkPlayer>().state = PlayerState.Free;
                    ParticleManager.Stop(singleton.listPlayer[i].GetComponent<ControllerNetworkPlayer>().particleRepairActive);
                }
            }
        }
    }
    /// <summary>
    /// Runs on the master and refills the named cannon's ammunition to munitionMax. Removing and
    /// re-adding the entry moves it to the end of listCanon.
    /// </summary>
    [PunRPC]
    private void ReloadClient(string name)
    {
        for (int i = 0; i < singleton.listCanon.Count; i++)
        {
            if (singleton.listCanon[i].canon.name == name)
            {
                temp = singleton.listCanon[i];
                temp.munition = temp.munitionMax;
                singleton.listCanon.Remove(singleton.listCanon[i]);
                singleton.listCanon.Add(temp);
            }
        }

    }

    /// <summary>
    /// Receives the name of the boat that died. Each machine compares it with its own local
    /// player's boat, marks a loss or a win, ends the game and plays the matching sound.
    /// </summary>
    [PunRPC]
    public void DeathNetwork(string boatName)
    {
        if (localPlayer.GetComponent<ControllerNetworkPlayer>().boatAssign.name == boatName)
        {
            localPlayer.GetComponent<ControllerNetworkPlayer>().isLoose = true;
            localPlayer.GetComponent<ControllerNetworkPlayer>().gameEnd = true;
            FMOD.PlayLoose(localPlayer.transform);
        }
        else
        {
            localPlayer.GetComponent<ControllerNetworkPlayer>().isWin = true;
            localPlayer.GetComponent<ControllerNetworkPlayer>().gameEnd = true;
            FMOD.PlayWin(localPlayer.transform);

        }
    }
    /// <summary>
    /// Choice 0 to 2 selects a material from gobMats for the skinned mesh at child(0).child(0); any
    /// other value leaves the material unchanged.
    /// </summary>
    [PunRPC]
    public void ApplyMaterial(int choice)
    {
        switch (choice)
        {
            default:
                break;
            case 0:
                this.gameObject.transform.GetChild(0).GetChild(0).GetComponent<SkinnedMeshRenderer>().material = Singleton.GetInstance().gobMats[0];
                break;
            case 1:
                this.gameObject.transform.GetChild(0).GetChild(0).GetComponent<SkinnedMeshRenderer>().material = Singleton.GetInstance().gobMats[1];
                break;
            case 2:
                this.gameObject.transform.GetChild(0).GetChild(0).GetComponent<SkinnedMeshRenderer>().material = Singleton.GetInstance().gobMats[2];
                break;

        }
    }
    /// <summary>
    /// Runs on the master and teleports the named player to the first child of their boat's
    /// SpawnPoint.
    /// </summary>
    [PunRPC]
    public void ImDead(string _name)
    {
        for (int i = 0; i < singleton.listPlayer.Count; i++)
        {
            if (singleton.listPlayer[i].name == _name)
            {
                singleton.listPlayer[i].transform.position = singleton.listPlayer[i].GetComponent<ControllerNetworkPlayer>().boatAssign.transform.Find("SpawnPoint").GetChild(0).position;
            }
        }
    }
    /// <summary>
    /// Removes the boat's queued lever operation so the master stops adding increments once the
    /// helm is released.
    /// </summary>
    [PunRPC]
    public void MoveFromBarre(string _name)
    {
        for (int i = 0; i < masterPlayer.GetComponent<ControllerNetworkPlayer>().listOperationBoat.Count; i++)
        {
            if (_name == masterPlayer.GetComponent<ControllerNetworkPlayer>().listOperationBoat[i].indexBoat)
            {//si le joueur d'envoi un input et 
             // le master à pas encore traiter l'ancien input dans la liste
             //on modifie la l'opération avec les nouveaux input sans jamais dépasser 2 l'opération d'un joueur.
                masterPlayer.GetComponent<ControllerNetworkPlayer>().listOperationBoat.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// MasterBoatMove sends iXspeed, iYspeed and iRotation as _x, _y and _z. Only a player whose
    /// own boat matches copies them into the indicator fields.
    /// </summary>
    [PunRPC]
    public void TransmitIndicatorBoat(string _name, float _x, float _y, float _z, float _f)
    {

        if (localPlayer.GetComponent<ControllerNetworkPlayer>().boatAssign.name == _name)
        {
            localPlayer.GetComponent<ControllerNetworkPlayer>().boatAssign.GetComponent<ControllerBoat>().iRotationIndicator = _z;
            localPlayer.GetComponent<ControllerNetworkPlayer>().boatAssign.GetComponent<ControllerBoat>().iXspeedIndicator = _x;
            localPlayer.GetComponent<ControllerNetworkPlayer>().boatAssign.GetComponent<ControllerBoat>().iYspeedIndicator = _y;
        }
    }

    [PunRPC]
    public void TransmitIndicatorJauge(string _name, float _f)
    {
        if (localPlayer.GetComponent<ControllerNetworkPlayer>().boatAssign.name == _name)
        {
            localPlayer.GetComponent<ControllerNetworkPlayer>().boatAssign.GetComponent<ControllerBoat>().fuelJaugeIndicator = _f;
        }
    }

    /// <summary>
    /// Clients rebuild the pivot angles from the values sent. _pivotSocle is negated for the base's
    /// yaw, which matches the master setting the base to -mouseX.
    /// </summary>
    [PunRPC]
    public void TransmitCanonMove(string _name, float _pivotSocle, float _pivotCanon)
    {
        Debug.Log("Client coucou");

        GameObject cnu = GameObject.Find(_name);

        cnu.transform.GetChild(1).localEulerAngles = new Vector3 (0,-_pivotSocle,0);
        cnu.transform.GetChild(1).GetChild(1).localEulerAngles = new Vector3(_pivotCanon, 0, 0);

    }


    #endregion


    #region MASTER_SIDE

    //fonction pour calculer les mouvement du joueur master
    private void MasterPlayerMove()
    {

        // The master moves its own player directly from the input axes, without using the queue,
        // and only while it is Free.
        if (PhotonNetwork.MasterClient.IsLocal && masterPlayer.GetComponent<ControllerNetworkPlayer>().state == ControllerNetworkPlayer.PlayerState.Free)
        {
            positionTemp = Vector3.zero;

            positionTemp += Input.GetAxis("Horizontal") * this.transform.right * Time.deltaTime * speedStandardMovement;

            positionTemp += Input.GetAxis("Vertical") * this.transform.forward * Time.deltaTime * speedStandardMovement;

            masterPlayer.transform.position += positionTemp;

            masterPlayer.transform.Rotate(Vector3.up, Input.GetAxisRaw("Mouse X") * speedStandardRotation * Time.deltaTime);
        }



        // Every queued client operation is applied again each frame. For example, s_InputVertical
        // 1 at 60 fps moves that player 5/60 units per frame until a message with 0 replaces it.
        // Operations for players who are not Free are skipped but kept in the list.
        if (PhotonNetwork.IsMasterClient)
        {
            if (listOperation.Count > 0)
            {
                for (int i = 0; i < listOperation.Count; i++)
                {
                    for (int j = 0; j < singleton.listPlayer.Count; j++)
                    {
                        if (listOperation[i].name == singleton.listPlayer[j].name)
                        {
                            playerMove = singleton.listPlayer[j];
                            if (playerMove.GetComponent<ControllerNetworkPlayer>().state == ControllerNetworkPlayer.PlayerState.Free)
                            {

                                
                                
                                // Both branches set 0.4, so movement in any direction plays the
                                // walk animation and no movement sets idle. Turning with the mouse
                                // alone leaves speed at 0.
                                if (listOperation[i].s_InputHorizontal > 0f || listOperation[i].s_InputVertical > 0f)
                                {
                                    playerMove.GetComponent<Animator>().SetFloat("speed", 0.4f);
                                    playerMove.transform.GetChild(0).GetChild(2).gameObject.GetComponent<Animator>().SetFloat("speed", 0.4f);
                                }
                                else if (listOperation[i].s_InputHorizontal < 0f || listOperation[i].s_InputVertical < 0f)
                                {
                                    playerMove.GetComponent<Animator>().SetFloat("speed", 0.4f);
                                    playerMove.transform.GetChild(0).GetChild(2).gameObject.GetComponent<Animator>().SetFloat("speed", 0.4f);
                                }

                                else
                                {
                                    playerMove.GetComponent<Animator>().SetFloat("speed", 0f);
                                    playerMove.transform.GetChild(0).GetChild(2).gameObject.GetComponent<Animator>().SetFloat("speed", 0f);
                                }
                                
                                
                                
                                positionTemp = Vector3.zero;

                                positionTemp += listOperation[i].s_InputHorizontal * playerMove.transform.right * Time.deltaTime * speedStandardMovement;

                                positionTemp += listOperation[i].s_InputVertical * playerMove.transform.forward * Time.deltaTime * speedStandardMovement;
                                playerMove.transform.position += positionTemp;
                                // Uses the sender's own rotation speed. At 150 degrees per second
                                // and 60 fps, a held mouse direction turns the player 2.5 degrees
                                // per frame.
                                playerMove.transform.Rotate(Vector3.up, listOperation[i].s_MouseX * listOperation[i].s_StandartRotation * Time.deltaTime);
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Turns players with their boat. The yaw per frame is -((angle / 3.5 × iXspeed) / (2000 /
    /// accelValueX)). With angle 7, iXspeed 1 and accelValueX 100, that is -(2 / 20) = -0.1 degrees
    /// every frame, with no deltaTime scaling.
    /// </summary>
    private void MasterPlayerRotate()
    {
        if (PhotonNetwork.IsMasterClient)
        {
            //rotation
            if (singleton.listBoat[0].name == boatAssign.name)
            {
                masterPlayer.transform.Rotate(Vector3.up, -((angleBateau2 / 3.5f * boatAssign.GetComponent<ControllerBoat>().iXspeed) / (2000 / boatAssign.GetComponent<ControllerBoat>().accelValueX)));
            }
            else if (singleton.listBoat[1].name == boatAssign.name)
            {

                masterPlayer.transform.Rotate(Vector3.up, -((angleBateau1 / 3.5f * boatAssign.GetComponent<ControllerBoat>().iXspeed) / (2000 / boatAssign.GetComponent<ControllerBoat>().accelValueX)));
            }

            //test boucle 
            if (singleton.listBoat[1].GetComponent<ControllerBoat>().iRotation != 0f)
            {
                for (int i = 0; i < singleton.listPlayerB1.Count; i++)
                {
                    playerMove = singleton.listPlayerB1[i];
                    if (playerMove.name != masterPlayer.name)
                    {
                        playerMove.transform.Rotate(Vector3.up, -((angleBateau1 / 3.5f * playerMove.GetComponent<ControllerNetworkPlayer>().boatAssign.GetComponent<ControllerBoat>().iXspeed) / (2000 / playerMove.GetComponent<ControllerNetworkPlayer>().boatAssign.GetComponent<ControllerBoat>().accelValueX)));
                    }
                }
            }
            if (singleton.listBoat[0].GetComponent<ControllerBoat>().iRotation != 0f)
            {
                for (int i = 0; i < singleton.listPlayerB2.Count; i++)
                {
                    playerMove = singleton.listPlayerB2[i];
                    if (playerMove.name != masterPlayer.name)
                    {
                        playerMove.transform.Rotate(Vector3.up, -((angleBateau2 / 3.5f * playerMove.GetComponent<ControllerNetworkPlayer>().boatAssign.GetComponent<ControllerBoat>().iXspeed) / (2000 / playerMove.GetComponent<ControllerNetworkPlayer>().boatAssign.GetComponent<ControllerBoat>().accelValueX)));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Repairs apply only on the master. First the master's own ticks are applied from AddLife,
    /// then one queued client tick per matching player.
    /// </summary>
    private void MasterPlayerRepair()
    {
        if (PhotonNetwork.IsMasterClient)
        {
            //processing local player first
            if (AddLife)
            {
                // Each tick adds 1 to every flagged part. For example, sailLife 98 of 100 needs
                // two ticks. Reaching the maximum clamps the value, ends the repair feedback,
                // frees the player and stops the effect.
                if (RepairGenerator)
                {
                    boatAssign.GetComponent<ControllerBoat>().generatorLife += 1;
                    if (boatAssign.GetComponent<ControllerBoat>().generatorLife >= boatAssign.GetComponent<ControllerBoat>().generatorMaxLife)
                    {
                        boatAssign.GetComponent<ControllerBoat>().generatorLife = boatAssign.GetComponent<ControllerBoat>().generatorMaxLife;
                        RepairGenerator = false;
                        StopCoroutine("RepairFeedback");
                        FMOD.hasWaitedForRepair = true;
                        state = PlayerState.Free;
                        ParticleManager.Stop(particleRepairActive);
                    }
                }

                if (RepairSail)
                {
                    Debug.Log("Master Repair" + boatAssign.GetComponent<ControllerBoat>().sailLife);

                    boatAssign.GetComponent<ControllerBoat>().sailLife += 1;
                    if (boatAssign.GetComponent<ControllerBoat>().sailLife >= boatAssign.GetComponent<ControllerBoat>().sailMaxLife)
                    {
                        boatAssign.GetComponent<ControllerBoat>().sailLife = boatAssign.GetComponent<ControllerBoat>().sailMaxLife;
                        RepairSail = false;
                        StopCoroutine("RepairFeedback");
                        FMOD.hasWaitedForRepair = true;
                        state = PlayerState.Free;
                        ParticleManager.Stop(particleRepairActive);

                    }
                }

                if (RepairThruster)
                {
                    boatAssign.GetComponent<ControllerBoat>().thrustersLife += 1;
                    if (boatAssign.GetComponent<ControllerBoat>().thrustersLife >= boatAssign.GetComponent<ControllerBoat>().thrustersMaxLife)
                    {
                        boatAssign.GetComponent<ControllerBoat>().thrustersLife = boatAssign.GetComponent<ControllerBoat>().thrustersMaxLife;
                        RepairThruster = false;
                        StopCoroutine("RepairFeedback");
                        FMOD.hasWaitedForRepair = true;
                        state = PlayerState.Free;
                        ParticleManager.Stop(particleRepairActive);
                    }
                }

                // Cleared even if no part flag was set, so each tick from InputRepair counts only
                // once.
                AddLife = false;
            }

            //processing client player to avoid latency issues
            if (listOperationRepair.Count > 0)
            {
                for (int i = 0; i < singleton.listPlayer.Count; i++)
                {
                    if (listOperationRepair.Count - 1 >= 0)
                    {
                        if (listOperationRepair[listOperationRepair.Count - 1].s_ReceivePhotonID == singleton.listPlayer[i].GetComponent<PhotonView>().ViewID)
                        {
                            playerMove = singleton.listPlayer[i];
                            switch (listOperationRepair[listOperationRepair.Count - 1].s_objectToRepair)
                            {
                                case Repairable.Sail:
                                    Debug.Log("Client Repair " + playerMove.GetComponent<ControllerNetworkPlayer>().boatAssign.GetComponent<ControllerBoat>().sailLife);

                                    playerMove.GetComponent<ControllerNetworkPlayer>().boatAssign.GetComponent<ControllerBoat>().sailLife += 1;
                                    if (playerMove.GetComponent<ControllerNetworkPlayer>().boatAssign.GetComponent<ControllerBoat>().sailLife >= playerMove.GetComponent<ControllerNetworkPlayer>().boatAssign.GetComponent<ControllerBoat>().sailMaxLife)
                                    {
                                        playerMove.GetComponent<ControllerNetworkPlayer>().boatAssign.GetComponent<ControllerBoat>().sailLife = playerMove.GetComponent<ControllerNetworkPlayer>().boatAssign.GetComponent<ControllerBoat>().sailMaxLife;
                                        // The client's flags and state live on the client's
                                        // machine, so completion is broadcast with
                                        // ReturnFinishReparation, buffered for players who join
                                        // later.
                                        gameObject.GetComponent<PhotonView>().RPC("ReturnFinishReparation", RpcTarget.AllBuffered, playerMove.name, Repairable.Sail);
                                    }
                                    break;
                                case Repairable.Thuster:
                                    playerMove.GetComponent<ControllerNetworkPlayer>().boatAssign.GetComponent<ControllerBoat>().thrustersLife += 1;
                                    if (playerMove.GetComponent<ControllerNetworkPlayer>().boatAssign.GetComponent<ControllerBoat>().thrustersLife >= playerMove.GetComponent<ControllerNetworkPlayer>().boatAssign.GetComponent<ControllerBoat>().thrustersMaxLife)
                                    {
                                        playerMove.GetComponent<ControllerNetworkPlayer>().boatAssign.GetComponent<ControllerBoat>().thrustersLife = playerMove.GetComponent<ControllerNetworkPlayer>().boatAssign.GetComponent<ControllerBoat>().thrustersMaxLife;
                                        gameObject.GetComponent<PhotonView>().RPC("ReturnFinishReparation", RpcTarget.AllBuffered, playerMove.name, Repairable.Thuster);
                                    }
                                    break;
                                case Repairable.Generator:
                                    playerMove.GetComponent<ControllerNetworkPlayer>().boatAssign.GetComponent<ControllerBoat>().generatorLife += 1;
                                    if (playerMove.GetComponent<ControllerNetworkPlayer>().boatAssign.GetComponent<ControllerBoat>().generatorLife >= playerMove.GetComponent<ControllerNetworkPlayer>().boatAssign.GetComponent<ControllerBoat>().generatorMaxLife)
                                    {
                                        playerMove.GetComponent<ControllerNetworkPlayer>().boatAssign.GetComponent<ControllerBoat>().generatorLife = playerMove.GetComponent<ControllerNetworkPlayer>().boatAssign.GetComponent<ControllerBoat>().generatorMaxLife;
                                        gameObject.GetComponent<PhotonView>().RPC("ReturnFinishReparation", RpcTarget.AllBuffered, playerMove.name, Repairable.Generator);
                                    }
                                    break;
                            }
                            //remove the operation from the list
                            listOperationRepair.Remove(listOperationRepair[listOperationRepair.Count - 1]);
                        }
                    }
                }
            }
        }
    }

    //fonction du bateau master pour calculer les mouvements bateaux
    private void MasterBoatMove()
    {
        // Each boat operation stays in the list and adds its lever increments every master frame.
        // The new values are copied into the indicator fields and broadcast with
        // TransmitIndicatorBoat each frame.
        if (PhotonNetwork.IsMasterClient)
        {
            if (listOperationBoat.Count > 0)
            {
                for (int i = 0; i < listOperationBoat.Count; i++)
                {
                    for (int j = 0; j < singleton.listBoat.Count; j++)
                    {
                        if (listOperationBoat[i].indexBoat.Equals(singleton.listBoat[j].name))
                        {
                            boatMove = singleton.listBoat[j];
                        }
                    }

                    boatMove.GetComponent<ControllerBoat>().iRotation -= listOperationBoat[i].s_InputHorizontal * rotationLeverSpeed;
                    boatMove.GetComponent<ControllerBoat>().iXspeed += listOperationBoat[i].s_InputVertical * horiPropulsionLeverSpeed;
                    boatMove.GetComponent<ControllerBoat>().iYspeed += listOperationBoat[i].s_VerticalProps * vertPropulsionLeverSpeed;

                    //IL EST N2CESSAIRE DE PASSER LES 3 LIGNES EN RPC CAR LE BATEAU DU JOUEUR CLIENT PEUX ETRE SYCHO SANS ÊTRE DANS LE BATEAU
                    boatMove.GetComponent<ControllerBoat>().iRotationIndicator = boatMove.GetComponent<ControllerBoat>().iRotation;
                    boatMove.GetComponent<ControllerBoat>().iXspeedIndicator = boatMove.GetComponent<ControllerBoat>().iXspeed;
                    boatMove.GetComponent<ControllerBoat>().iYspeedIndicator = boatMove.GetComponent<ControllerBoat>().iYspeed;

                    gameObject.GetComponent<PhotonView>().RPC("TransmitIndicatorBoat", RpcTarget.AllBuffered, boatMove.name, boatMove.GetComponent<ControllerBoat>().iXspeed, boatMove.GetComponent<ControllerBoat>().iYspeed, boatMove.GetComponent<ControllerBoat>().iRotation, boatMove.GetComponent<ControllerBoat>().fuelJaugeIndicator);

                    // Boost fires only while canBoost is true and then clears it. The boost bit
                    // may stay true for several frames until the next message, but the impulses
                    // are applied once.
                    if (listOperationBoat[i].s_Boost && boatMove.GetComponent<ControllerBoat>().canBoost == true)
                    {
                        boatMove.GetComponent<ControllerBoat>().boost = true;
                        boatMove.GetComponent<Rigidbody>().AddForceAtPosition(boatMove.GetComponent<ControllerBoat>().propForce * 2.0f, boatMove.GetComponent<ControllerBoat>().propulsionZone.transform.position, ForceMode.Impulse);
                        boatMove.GetComponent<Rigidbody>().AddForce(boatMove.GetComponent<ControllerBoat>().propForce * 10.0f, ForceMode.Impulse);

                        boatMove.GetComponent<ControllerBoat>().clockBoost = 0;
                        boatMove.GetComponent<ControllerBoat>().canBoost = false;
                    }
                }
            }
        }
    }


    // fonction du master permettant d'instantier la boulet de canon
    private void MasterCanonBallInstantiate()
    {
        // Cannon cooldown: after each shot isReloading stays true until the accumulated time
        // exceeds timerRestart. For example, with timerRestart 3, about 3 seconds of frames pass,
        // then the flag clears and time resets to 0.
        if (PhotonNetwork.IsMasterClient)
        {
            // process reload timer
            for (int i = 0; i < singleton.listCanon.Count; i++)
            {
                if (singleton.listCanon[i].isReloading == true)
                {
                    temp = singleton.listCanon[i];
                    if (temp.time > temp.timerRestart)
                    {
                        temp.isReloading = false;
                        temp.time = 0;
                    }
                    else
                    {
                        temp.time += Time.deltaTime;
                    }
                    singleton.listCanon[i] = temp;
                }
            }

            // A pending shot looks up its cannon by name; the last matching entry wins. It fires
            // only if the cannon is not cooling down and has ammunition. Every path clears the
            // pending flag, so a refused shot is dropped, not retried.
            if (OnMasterInstantiateCanon == true)
            {
                int index = 0;
                GameObject cnu = GameObject.Find(OnMasterNameCanon);

                InformationData.Canon tempCanon = new InformationData.Canon();
                for (int i = 0; i < singleton.listCanon.Count; i++)
                {
                    if (OnMasterNameCanon == singleton.listCanon[i].canon.name)
                    {
                        index = i;
                        tempCanon = singleton.listCanon[i];
                    }
                }

                if (tempCanon.isReloading == false)
                {



                    if (tempCanon.munition > 0)
                    {
                        // Uses one round, starts the cooldown and moves the entry to the end of
                        // listCanon.
                        tempCanon.munition--;
                        tempCanon.canon = singleton.listCanon[index].canon;
                        tempCanon.time = singleton.listCanon[index].time;
                        tempCanon.isReloading = true;
                        tempCanon.timerRestart = singleton.listCanon[index].timerRestart;

                        singleton.listCanon.Remove(singleton.listCanon[index]);
                        singleton.listCanon.Add(tempCanon);

                        // The ball is created through Photon at the sent position. It is then
                        // parented to the cannon and given the SpawnBoulet rotation and the sent
                        // direction, and ownership passes to the master client.
                        GameObject boulet = PhotonNetwork.Instantiate("Boulet", OnMasterPositionInstantiate, OnMasterRotationInstantiate, 0);
                        boulet.transform.parent = cnu.transform;
                        boulet.GetComponent<Boulet>().canon = cnu.transform;
                        boulet.transform.rotation = cnu.transform.Find("CC_Socle").Find("CC_CanonPivot").Find("SpawnBoulet").transform.rotation;
                        boulet.GetComponent<Boulet>().directionTir = OnMasterDirectionBoulet;
                        boulet.GetComponent<PhotonView>().TransferOwnership(PhotonNetwork.MasterClient);
                        OnMasterInstantiateCanon = false;

                        gameObject.GetComponent<PhotonView>().RPC("PlaySound", RpcTarget.AllBuffered, "Shoot", cnu.transform.position);

                    }
                    else
                    {
                        Debug.Log("c'est vide");
                        OnMasterInstantiateCanon = false;
                    }

                }
                else
                {
                    OnMasterInstantiateCanon = false;

                    Debug.Log("RELOAD");
                }

            }
        }

    }

    /// <summary>
    /// Plays every queued particle request once on the master and empties the queue.
    /// </summary>
    private void MasterInstantiateParticle()
    {
        if (PhotonNetwork.IsMasterClient)
        {
            if (listOperationParticles.Count > 0)
            {
                for (int i = 0; i < listOperationParticles.Count; i++)
                {
                    ParticleManager.Play(listOperationParticles[i].s_newPosition, listOperationParticles[i].s_prefabName);
                }
                listOperationParticles.Clear();
            }


        }
    }



    /// <summary>
    /// Queued angles are consumed from the end of the list, so the newest angle is applied first.
    /// Each application sets the master's pivots, broadcasts TransmitCanonMove, moves the cannon
    /// entry to the end of listCanon and removes the operation.
    /// </summary>
    private void MasterCanonMove()
    {
        if (PhotonNetwork.IsMasterClient)
        {
            if (listOperationCanon.Count > 0)
            {
                for (int i = 0; i < listOperationCanon.Count; i++)
                {
                    for (int j = 0; j < singleton.listCanon.Count; j++)
                    {
                        if (listOperationCanon.Count - 1 >= 0)
                        {
                            if (listOperationCanon[listOperationCanon.Count - 1].s_name.Equals(singleton.listCanon[j].canon.name))
                            {
                                Debug.Log("ACTION");

                                singleton.listCanon[j].pivotSocle.localEulerAngles = new Vector3(0, -listOperationCanon[listOperationCanon.Count - 1].s_mouseX, 0);

                                singleton.listCanon[j].pivotCanon.localEulerAngles = new Vector3(listOperationCanon[listOperationCanon.Count - 1].s_mouseY, 0, 0);

                                temp = singleton.listCanon[j];
                                gameObject.GetComponent<PhotonView>().RPC("TransmitCanonMove", RpcTarget.AllBuffered, singleton.listCanon[j].canon.name, listOperationCanon[listOperationCanon.Count - 1].s_mouseX, listOperationCanon[listOperationCanon.Count - 1].s_mouseY);

                                singleton.listCanon.Remove(singleton.listCanon[j]);
                                singleton.listCanon.Add(temp);

                                listOperationCanon.Remove(listOperationCanon[listOperationCanon.Count - 1]);
                            }
                        }
                    }
                }

            }
        }
    }

    /// <summary>
    /// Each frame that a boat reports death and gameEnd is still false on this instance, the master
    /// broadcasts DeathNetwork with that boat's name.
    /// </summary>
    public void MasterDeathBoat()
    {
        if (PhotonNetwork.IsMasterClient)
        {
            foreach (GameObject boat in singleton.listBoat)
            {
                if (boat.GetComponent<ControllerBoat>().death == true && gameEnd == false)
                {

                    gameObject.GetComponent<PhotonView>().RPC("DeathNetwork", RpcTarget.AllBuffered, boat.name);
                }
            }
        }
    }

    #endregion


    #region GLOBAL_SIDE

    /// <summary>
    /// Once ConditionEndGame has counted timerAfterDeath down to zero, about 5 seconds after
    /// gameEnd, the master loads the "Menu" scene, only once.
    /// </summary>
    public void MasterLeaveGame()
    {
        if (!done)
        {
            if (timerAfterDeath <= 0)
            {
                PhotonNetwork.LoadLevel("Menu");
                done = true;
            }

        }
    }

    /// <summary>
    /// Smoothed boat rotations, updated only on the master in Update and read by
    /// MasterPlayerRotate.
    /// </summary>
    public float angleBateau1;
    public float angleBateau2;

    /// <summary>
    /// Builds the seven helm bits from the axes and Jump. An RPC is sent only when a bit changes,
    /// so holding a lever costs one message. On the master the RPC targets the master itself, so
    /// the master's own helm also goes through InputBoatSend.
    /// </summary>
    private void InputBoatMove()
    {
        float vInput = Input.GetAxis("Vertical");

        float hInput = Input.GetAxis("Horizontal");

        float pInput = Input.GetAxis("VerticalProp");

        // Treats a vertical-propeller axis within float.Epsilon of zero as no input.
        if (Input.GetAxis("VerticalProp") <= float.Epsilon && Input.GetAxis("VerticalProp") >= -float.Epsilon)
        {
            pInput = 0;
        }

        for (int i = 0; i < 7; i++)
        {
            inputsBoat[i] = false;
        }

        // GetButtonDown is true only on the press frame, so pressing Jump sends one message with
        // the boost bit set and another the next frame with it cleared.
        if (Input.GetButtonDown("Jump") == true)
        {
            inputsBoat[6] = true;
        }
        else
        {
            inputsBoat[6] = false;
        }

        if (vInput != 0)
        {
            if (vInput > 0)
            {
                inputsBoat[0] = true;

            }
            else
            {
                inputsBoat[1] = true;

            }

        }

        if (hInput != 0)
        {
            if (hInput > 0)
            {

                inputsBoat[2] = true;
            }
            else
            {
                inputsBoat[3] = true;
            }

        }

        if (pInput != 0)
        {
            if (pInput > 0)
            {

                inputsBoat[4] = true;
            }
            else
            {
                inputsBoat[5] = true;
            }

        }

        for (int i = 0; i < 7; i++)
        {
            if (inputsBoat[i] != inputsBoatOld[i])
            {
                needRPCBoat = true;
            }
        }

        if (needRPCBoat == true)
        {
            gameObject.GetComponent<PhotonView>().RPC("InputBoatSend", RpcTarget.MasterClient, inputsBoat, boatAssign.name);

            for (int i = 0; i < 7; i++)
            {
                inputsBoatOld[i] = inputsBoat[i];
            }

            needRPCBoat = false;
        }

    }

    /// <summary>
    /// Runs every frame in the Repair state. The repair sound coroutine starts whenever the sound
    /// manager's flag allows, and that coroutine re-arms the flag after 0.7 seconds, so the sound
    /// repeats about every 0.7 seconds.
    /// </summary>
    private void InputRepair()
    {

        if (this.FMOD.hasWaitedForRepair)
        {
            this.FMOD.hasWaitedForRepair = false;
            StartCoroutine("RepairFeedback");
        }

        // Ticks only once the local player's PhotonView has a non-zero ID.
        if (localPlayer.GetComponent<PhotonView>().ViewID != 0)
        {
            repairTimer -= Time.deltaTime;

            // Every repairTime seconds (2 by default, about 120 frames at 60 fps), one tick is
            // raised. The master reads AddLife directly; a client sends one InputRepairSend for
            // the first flagged part.
            if (repairTimer <= 0)
            {
                AddLife = true;
                Debug.Log("Repair !");
                repairTimer = repairTime;
                if (!PhotonNetwork.IsMasterClient)
                {
                    if (RepairSail)
                    {
                        gameObject.GetComponent<PhotonView>().RPC("InputRepairSend", RpcTarget.MasterClient, Repairable.Sail, localPlayer.GetComponent<PhotonView>().ViewID);

                    }
                    else if (RepairThruster)
                    {
                        gameObject.GetComponent<PhotonView>().RPC("InputRepairSend", RpcTarget.MasterClient, Repairable.Thuster, localPlayer.GetComponent<PhotonView>().ViewID);

                    }
                    else if (RepairGenerator)
                    {
                        gameObject.GetComponent<PhotonView>().RPC("InputRepairSend", RpcTarget.MasterClient, Repairable.Generator, localPlayer.GetComponent<PhotonView>().ViewID);

                    }
                }

                gameObject.GetComponent<PhotonView>().RPC("SendAnimRepairOff", RpcTarget.AllBuffered, localPlayer.GetComponent<PhotonView>().ViewID);
            }
        }
        
        
    }

    /// <summary>
    /// Reads walking input. The master only sets its own walk animation here, because
    /// MasterPlayerMove moves it straight from the axes. Clients turn the axes into bits and send
    /// them.
    /// </summary>
    private void InputPlayerMove()
    {

        if (localPlayer.GetComponent<PhotonView>().ViewID != 0)
        {
            m_InputVertical = Input.GetAxis("Vertical");
            m_InputHorizontal = Input.GetAxis("Horizontal");
            m_MouseX = Input.GetAxisRaw("Mouse X");

            if (PhotonNetwork.IsMasterClient)
            {
                if (m_InputVertical > 0 || m_InputHorizontal > 0)
                {

                    localPlayer.GetComponent<Animator>().SetFloat("speed", 0.4f);
                    localPlayer.transform.GetChild(0).GetChild(2).gameObject.GetComponent<Animator>().SetFloat("speed", 0.4f);

                }
                else if (m_InputVertical < 0 || m_InputHorizontal < 0)
                {
                    localPlayer.GetComponent<Animator>().SetFloat("speed", 0.4f);
                    localPlayer.transform.GetChild(0).GetChild(2).gameObject.GetComponent<Animator>().SetFloat("speed", 0.4f);
                } else
                {
                    localPlayer.GetComponent<Animator>().SetFloat("speed", 0.0f);
                    localPlayer.transform.GetChild(0).GetChild(2).gameObject.GetComponent<Animator>().SetFloat("speed", 0.0f);
                }
            }



            for (int i = 0; i < 6; i++)
            {
                inputs[i] = false;
            }
            #region SET_INPUT_BOOL

            if (m_InputVertical != 0)
            {
                if (m_InputVertical > 0)
                {
                    inputs[0] = true;

                }
                else
                {
                    inputs[1] = true;

                }

            }

            if (m_InputHorizontal != 0)
            {
                if (m_InputHorizontal > 0)
                {

                    inputs[2] = true;
                }
                else
                {
                    inputs[3] = true;
                }

            }

            // Only the sign of the mouse movement is kept. Any rightward motion sets bit 4, and
            // the master then turns at the full sender rate until a message clears the bit.
            if (m_MouseX != 0)
            {
                if (m_MouseX > 0)
                {

                    inputs[4] = true;
                }
                else
                {
                    inputs[5] = true;
                }

            }
            #endregion

            // send RPC if not master client
            if (!PhotonNetwork.IsMasterClient)
            {
                for (int i = 0; i < 6; i++)
                {
                    if (inputs[i] != inputsOld[i])
                    {
                        needRPC = true;
                    }
                }

                if (needRPC == true)
                {
                    gameObject.GetComponent<PhotonView>().RPC("InputSend", RpcTarget.MasterClient, inputs, speedStandardRotation, localPlayer.name);

                    m_InputVertical = 0;
                    m_InputHorizontal = 0;
                    m_MouseX = 0;

                    for (int i = 0; i < 6; i++)
                    {
                        inputsOld[i] = inputs[i];
                    }
                    needRPC = false;
                }
            }
        }
    }

    private void InputPlayerShoot()
    {
        InformationData.Canon temp = new InformationData.Canon();
        temp.munition = 0;
        temp.canon = null;



        // On Fire, a client sends the cannon's SpawnBoulet position, rotation and forward vector
        // to the master. The master stores them in its pending-shot fields, and
        // MasterCanonBallInstantiate handles them on its next frame.
        if (Input.GetButtonDown("Fire"))
        {
            Debug.Log("Touch Press");
            if (canonUse != null)
            {
                if (!PhotonNetwork.IsMasterClient)
                {
                    gameObject.GetComponent<PhotonView>().RPC("InputCanonBallSend", RpcTarget.MasterClient, canonUse.name, canonUse.transform.Find("CC_Socle").Find("CC_CanonPivot").Find("SpawnBoulet").position, canonUse.transform.Find("CC_Socle").Find("CC_CanonPivot").Find("SpawnBoulet").rotation, canonUse.transform.Find("CC_Socle").Find("CC_CanonPivot").Find("SpawnBoulet").forward);
                }

                else
                {
                    OnMasterInstantiateCanon = true;
                    OnMasterNameCanon = canonUse.name;
                    OnMasterDirectionBoulet = canonUse.transform.Find("CC_Socle").Find("CC_CanonPivot").Find("SpawnBoulet").forward;
                    OnMasterPositionInstantiate = canonUse.transform.Find("CC_Socle").Find("CC_CanonPivot").Find("SpawnBoulet").position;
                }


                // Starts the no-ammo check at most once per 0.3 seconds; the coroutine plays a
                // sound only if this cannon's ammunition is zero.
                if (this.FMOD.hasWaitedForNoAmmo)
                {
                    this.FMOD.hasWaitedForNoAmmo = false;
                    StartCoroutine("NoAmmoFeedback");
                }
            }
        }

    }

    /// <summary>
    /// Runs for a single frame in the Reload state. It plays the reload sound, re-arms the no-ammo
    /// feedback and hides the carried ball on all machines.
    /// </summary>
    private void ReloadCanon()
    {
        FMOD.PlayReload(canonUse.transform.position);

        StopCoroutine("NoAmmoFeedback");
        this.FMOD.hasWaitedForNoAmmo = true;

        gameObject.GetComponent<PhotonView>().RPC("SendAnimBouletOff", RpcTarget.AllBuffered, localPlayer.GetComponent<PhotonView>().ViewID);

        // A client goes back to Free at once and asks the master to refill. The master refills its
        // own entry and returns to Free only if canonUse matches a listCanon entry.
        if (!PhotonNetwork.IsMasterClient)
        {
            OnReload = false;
            state = PlayerState.Free;
            gameObject.GetComponent<PhotonView>().RPC("ReloadClient", RpcTarget.MasterClient, canonUse.name);
        }
        else
        {
            for (int i = 0; i < singleton.listCanon.Count; i++)
            {
                if (singleton.listCanon[i].canon.name == canonUse.name)
                {
                    Debug.Log("Reload");
                    temp = singleton.listCanon[i];
                    temp.munition = temp.munitionMax;
                    state = PlayerState.Free;
                    OnReload = false;
                    singleton.listCanon.Remove(singleton.listCanon[i]);
                    singleton.listCanon.Add(temp);
                }
            }
        }
    }

    /// <summary>
    /// Angle change per frame is axis × rotation speed × deltaTime × 2. For example, Mouse X 0.5 at
    /// 100 degrees per second and 60 fps gives about 1.67 degrees. Yaw is clamped to [-45, 45] and
    /// pitch to [-45, 10].
    /// </summary>
    private void InputCanonMove()
    {

        m_MouseYCanon = Input.GetAxis("Mouse Y");
        m_MouseXCanon = Input.GetAxis("Mouse X");

        // Clients keep their angles on this component and send them only when the mouse moved. The
        // master keeps angles per cannon in its listCanon entry and sets the pivots directly.
        if (!PhotonNetwork.IsMasterClient)
        {
            if (m_MouseYCanon != 0 || m_MouseXCanon != 0)
            {
                moveX -= m_MouseXCanon * speedStandardRotation * Time.deltaTime * 2f;
                moveX = Mathf.Clamp(moveX, -45, 45);

                moveY -= m_MouseYCanon * speedStandardRotation * Time.deltaTime * 2f;
                moveY = Mathf.Clamp(moveY, -45, 10);

                gameObject.GetComponent<PhotonView>().RPC("InputCanonSend", RpcTarget.MasterClient, moveX, moveY, canonUse.name);
            }

        }
        else
        {
            if (m_MouseYCanon != 0 || m_MouseXCanon != 0)
            {
                for (int i = 0; i < singleton.listCanon.Count; i++)
                {
                    if (canonUse.name == singleton.listCanon[i].canon.name)
                    {
                        temp = singleton.listCanon[i];

                        temp.moveX -= m_MouseXCanon * speedStandardRotation * Time.deltaTime * 2f;
                        temp.moveX = Mathf.Clamp(temp.moveX, -45, 45);

                        temp.moveY -= m_MouseYCanon * speedStandardRotation * Time.deltaTime * 2f;
                        temp.moveY = Mathf.Clamp(temp.moveY, -45, 10);

                        temp.pivotCanon.localEulerAngles = new Vector3(temp.moveY, 0, 0);
                        temp.pivotSocle.localEulerAngles = new Vector3(0, -temp.moveX, 0);
                        singleton.listCanon[i] = temp;
                        // Sends the pivots' current Euler values. If moveX is 30, the stored yaw
                        // reads back as 330, so -330 is sent; the client sets -(-330) = 330, which
                        // is the same rotation as -30.
                        gameObject.GetComponent<PhotonView>().RPC("TransmitCanonMove", RpcTarget.AllBuffered, temp.canon.name, -temp.pivotSocle.localEulerAngles.y, temp.pivotCanon.localEulerAngles.x);

                    }
                }
            }
        }

    }

    /// <summary>
    /// Interact at the helm toggles Helm and Free. Entering sends an all-false InputSend so the
    /// master stops applying this player's last walk input. Leaving sends an all-false
    /// InputBoatSend and MoveFromBarre so the boat's lever operation is removed.
    /// </summary>
    private void InterractWithBarre()
    {
        if (Input.GetButtonDown("Interact") && OnDrive)
        {
            if (state == PlayerState.Free)
            {
                state = PlayerState.Helm;
                for (int i = 0; i < 6; i++)
                {
                    inputs[i] = false;
                    inputsOld[i] = false;
                }

                gameObject.GetComponent<PhotonView>().RPC("InputSend", RpcTarget.MasterClient, inputs, speedStandardRotation, localPlayer.name);

                gameObject.GetComponent<PhotonView>().RPC("SendAnimNaviguerOn", RpcTarget.AllBuffered, localPlayer.GetComponent<PhotonView>().ViewID);

            }
            else if (state == PlayerState.Helm)
            {
                state = PlayerState.Free;
                for (int i = 0; i < 7; i++)
                {
                    inputsBoat[i] = false;
                    inputsBoatOld[i] = false;
                }
                gameObject.GetComponent<PhotonView>().RPC("InputBoatSend", RpcTarget.MasterClient, inputsBoat, boatAssign.name);
                gameObject.GetComponent<PhotonView>().RPC("MoveFromBarre", RpcTarget.MasterClient, boatAssign.name);
                // Send RPC Move from barre
                gameObject.GetComponent<PhotonView>().RPC("SendAnimNaviguerOff", RpcTarget.AllBuffered, localPlayer.GetComponent<PhotonView>().ViewID);
            }
        }
    }

    /// <summary>
    /// Update calls the three Interact handlers in a row, and each checks GetButtonDown("Interact")
    /// in the same frame. One press can therefore trigger more than one step when their conditions
    /// overlap; for example, with CanReload and OnShoot both true, a single press sets OnReload and
    /// then enters Reload.
    /// </summary>
    private void InterractWithCanons()
    {
        if (CanReload == true)
        {
            if (Input.GetButtonDown("Interact"))
            {
                OnReload = true;
                gameObject.GetComponent<PhotonView>().RPC("SendAnimBouletOn", RpcTarget.AllBuffered, localPlayer.GetComponent<PhotonView>().ViewID);
            }
        }



        if (OnReload == true)
        {
            if (OnShoot == true)
            {
                if (Input.GetButtonDown("Interact"))
                {
                    state = PlayerState.Reload;
                }
            }

            // P cancels a reload in progress without changing the state.
            if (Input.GetKeyDown(KeyCode.P))
            {
                OnReload = false;
            }

        }
        else
        {
            if (OnShoot == true)
            {
                if (Input.GetButtonDown("Interact"))
                {
                    // Entering a cannon records this player on the cannon's listCanon entry,
                    // points the camera at the cannon's CameraPosition and shows the sight.
                    // Leaving undoes all three.
                    if (state == PlayerState.Free)
                    {

                        gameObject.GetComponent<PhotonView>().RPC("SendAnimCanonOn", RpcTarget.AllBuffered, localPlayer.GetComponent<PhotonView>().ViewID);



                        for (int i = 0; i < singleton.listCanon.Count; i++)
                        {
                            if (canonUse.name.Equals(singleton.listCanon[i].canon.name))
                            {


                                InformationData.Canon temp = singleton.listCanon[i];
                                temp.player = gameObject;
                                singleton.listCanon.Remove(singleton.listCanon[i]);
                                singleton.listCanon.Add(temp);
                            }
                        }

                        Camera.main.gameObject.GetComponent<ControllerCamera>().positionCameraCanon = canonUse.transform.Find("CC_Socle").Find("CC_CanonPivot").Find("CameraPosition").gameObject;
                        canonUse.transform.Find("CC_Socle").Find("CC_CanonPivot").Find("Viseur").gameObject.SetActive(true);
                        state = PlayerState.Canon;
                    }
                    else if (state == PlayerState.Canon)
                    {
                        gameObject.GetComponent<PhotonView>().RPC("SendAnimCanonOff", RpcTarget.AllBuffered, localPlayer.GetComponent<PhotonView>().ViewID);


                        for (int i = 0; i < singleton.listCanon.Count; i++)
                        {
                            if (canonUse.name.Equals(singleton.listCanon[i].canon.name))
                            {
                                InformationData.Canon temp = singleton.listCanon[i];
                                temp.player = null;
                                singleton.listCanon.Remove(singleton.listCanon[i]);
                                singleton.listCanon.Add(temp);
                            }
                        }

                        Camera.main.gameObject.GetComponent<ControllerCamera>().positionCameraCanon = null;
                        canonUse.transform.Find("CC_Socle").Find("CC_CanonPivot").Find("Viseur").gameObject.SetActive(false);
                        state = PlayerState.Free;
                    }
                }
            }

        }
    }

    /// <summary>
    /// In the Free state, Interact casts a ray 10 units along the camera's forward vector. Mask 256
    /// hits only layer 8. The name of the object hit decides which part to repair. In the Repair
    /// state, Interact cancels the repair and resets its timer and flags.
    /// </summary>
    private void InteractWhitRepairable()
    {
        if (state == PlayerState.Free)
        {
            if (OnRepair)
            {
                if (Input.GetButtonDown("Interact"))
                {

                    RaycastHit hit;
                    if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit, 10f, 256))
                    {
                        if (hit.collider.gameObject.name == "MatRepair")
                        {
                            Debug.Log("Repare la voile");

                            RepairSail = true;
                            particleRepairActive = ParticleManager.Play(hit.point, "FX_Repair");
                            
                            gameObject.GetComponent<PhotonView>().RPC("SendAnimRepairOn", RpcTarget.AllBuffered, localPlayer.GetComponent<PhotonView>().ViewID);

                            state = PlayerState.Repair;
                        }

                        else if (hit.collider.gameObject.name == "ThrustersRepair")
                        {
                            Debug.Log("Repare le Thruster");

                            RepairThruster = true;
                            particleRepairActive = ParticleManager.Play(hit.point, "FX_Repair");

                            gameObject.GetComponent<PhotonView>().RPC("SendAnimRepairOn", RpcTarget.AllBuffered, localPlayer.GetComponent<PhotonView>().ViewID);


                            state = PlayerState.Repair;
                        }
                        else if (hit.collider.gameObject.name == "GeneratorRepair")
                        {
                            Debug.Log("Repare le Generateur");

                            RepairGenerator = true;
                            particleRepairActive = ParticleManager.Play(hit.point, "FX_Repair");

                            gameObject.GetComponent<PhotonView>().RPC("SendAnimRepairOn", RpcTarget.AllBuffered, localPlayer.GetComponent<PhotonView>().ViewID);


                            state = PlayerState.Repair;
                        }


                    }



                }
            }
        }
        else if (state == PlayerState.Repair)
        {
            if (Input.GetButtonDown("Interact"))
            {
                gameObject.GetComponent<PhotonView>().RPC("SendAnimRepairOff", RpcTarget.AllBuffered, localPlayer.GetComponent<PhotonView>().ViewID);


                state = PlayerState.Free;
                ParticleManager.Stop(particleRepairActive);
                repairTimer = repairTime;
                RepairSail = false;
                RepairGenerator = false;
                RepairThruster = false;
            }
        }
    }

    /// <summary>
    /// Plays the hit sound at this player and lowers the flag so it plays once per hit.
    /// </summary>
    private void HitFeedback()
    {

        this.FMOD.PlayFeedbackHit(this.transform);
        this.FMOD.hasTouched = false;

    }

    /// <summary>
    /// Plays the repair sound for everyone, then re-arms the flag after 0.7 seconds so InputRepair
    /// can start it again.
    /// </summary>
    IEnumerator RepairFeedback()
    {
        gameObject.GetComponent<PhotonView>().RPC("PlaySound", RpcTarget.AllBuffered, "Repair", localPlayer.transform.position);

        yield return new WaitForSeconds(0.7f);


        this.FMOD.hasWaitedForRepair = true;
    }
    /// <summary>
    /// Plays the no-ammo sound for everyone if the entry matching canonUse has zero ammunition,
    /// then re-arms the flag after 0.3 seconds.
    /// </summary>
    IEnumerator NoAmmoFeedback()
    {

        foreach (InformationData.Canon canon in Singleton.GetInstance().listCanon)
        {
            if (canon.munition == 0)
            {
                if (canonUse.name == canon.canon.name)
                {
                    gameObject.GetComponent<PhotonView>().RPC("PlaySound", RpcTarget.AllBuffered, "NoAmmo", localPlayer.transform.position);
                }
            }
        }


        yield return new WaitForSeconds(0.3f);

        this.FMOD.hasWaitedForNoAmmo = true;
    }
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }


    /// <summary>
    /// Once the game has ended, this shows the win image (first child group) or the loss image
    /// (second child group) each frame. timerAfterDeath is decreased after MasterLeaveGame runs, so
    /// that check sees the value left by earlier frames.
    /// </summary>
    public void ConditionEndGame()
    {
        if (gameEnd)
        {
            if (isWin)
            {
                InformationData.GetInstance().canvasDeath.transform.GetChild(0).GetChild(0).GetComponent<Image>().enabled = true;

            }
            else if (isLoose)
            {
                InformationData.GetInstance().canvasDeath.transform.GetChild(1).GetChild(0).GetComponent<Image>().enabled = true;
            }

            if (PhotonNetwork.IsMasterClient)
            {
                MasterLeaveGame();
            }
            else
            {
                ClientLeaveGame();
            }

            timerAfterDeath -= Time.deltaTime;
        }
    }

    public void ClientLeaveGame()
    {
    }

    /// <summary>
    /// Play(true) and Stop(true) also affect child particle systems.
    /// </summary>
    public void ActiveRain(bool active)
    {
        if (active)
        {
            FX_Rain.transform.GetChild(0).GetChild(0).GetComponent<ParticleSystem>().Play(true);
            FX_Rain.transform.GetChild(1).GetChild(0).GetComponent<ParticleSystem>().Play(true);
        }
        else
        {
            FX_Rain.transform.GetChild(0).GetChild(0).GetComponent<ParticleSystem>().Stop(true);
            FX_Rain.transform.GetChild(1).GetChild(0).GetComponent<ParticleSystem>().Stop(true);
        }
    }



    #region RPC_ANIMATION

    /// <summary>
    /// Each animation RPC finds the player whose PhotonView ID matches and sets one animator bool
    /// on every machine. The ball version also shows or hides child(3). The other versions set the
    /// same bool on the animator at child(0).child(2) as well.
    /// </summary>
    [PunRPC]
    void SendAnimBouletOn(int pv)
    {
        for(int i = 0; i < singleton.listPlayer.Count; i++)
        {
            if(pv == singleton.listPlayer[i].GetComponent<PhotonView>().ViewID)
            {
                singleton.listPlayer[i].GetComponent<Animator>().SetBool("boulet", true);
                singleton.listPlayer[i].transform.GetChild(3).gameObject.SetActive(true);
            }
        }
    }
    
    [PunRPC]
    void SendAnimBouletOff(int pv)
    {
        for (int i = 0; i < singleton.listPlayer.Count; i++)
        {
            if (pv == singleton.listPlayer[i].GetComponent<PhotonView>().ViewID)
            {
                singleton.listPlayer[i].GetComponent<Animator>().SetBool("boulet", false);
                singleton.listPlayer[i].transform.GetChild(3).gameObject.SetActive(false);
            }
        }
    }
    [PunRPC]
    void SendAnimRepairOff(int pv)
    {
        for (int i = 0; i < singleton.listPlayer.Count; i++)
        {
            if (pv == singleton.listPlayer[i].GetComponent<PhotonView>().ViewID)
            {
                singleton.listPlayer[i].GetComponent<Animator>().SetBool("repair", false);
                singleton.listPlayer[i].transform.GetChild(0).GetChild(2).gameObject.GetComponent<Animator>().SetBool("repair", false);
            }
        }
    }
    
    [PunRPC]
    void SendAnimRepairOn(int pv)
    {
        for (int i = 0; i < singleton.listPlayer.Count; i++)
        {
            if (pv == singleton.listPlayer[i].GetComponent<PhotonView>().ViewID)
            {
                singleton.listPlayer[i].GetComponent<Animator>().SetBool("repair", true);
                singleton.listPlayer[i].transform.GetChild(0).GetChild(2).gameObject.GetComponent<Animator>().SetBool("repair", true);
            }
        }
    }
    [PunRPC]
    void SendAnimCanonOff(int pv)
    {
        for (int i = 0; i < singleton.listPlayer.Count; i++)
        {
            if (pv == singleton.listPlayer[i].GetComponent<PhotonView>().ViewID)
            {
                singleton.listPlayer[i].GetComponent<Animator>().SetBool("canon", false);
                singleton.listPlayer[i].transform.GetChild(0).GetChild(2).gameObject.GetComponent<Animator>().SetBool("canon", false);
            }
        }
    }
    [PunRPC]
    void SendAnimCanonOn(int pv)
    {
        for (int i = 0; i < singleton.listPlayer.Count; i++)
        {
            if (pv == singleton.listPlayer[i].GetComponent<PhotonView>().ViewID)
            {
                singleton.listPlayer[i].GetComponent<Animator>().SetBool("canon", true);
                singleton.listPlayer[i].transform.GetChild(0).GetChild(2).gameObject.GetComponent<Animator>().SetBool("canon", true);
            }
        }
    }
    [PunRPC]
    void SendAnimNaviguerOff(int pv)
    {
        for (int i = 0; i < singleton.listPlayer.Count; i++)
        {
            if (pv == singleton.listPlayer[i].GetComponent<PhotonView>().ViewID)
            {
                singleton.listPlayer[i].GetComponent<Animator>().SetBool("naviguer", false);
                singleton.listPlayer[i].transform.GetChild(0).GetChild(2).gameObject.GetComponent<Animator>().SetBool("naviguer", false);
            }
        }
    }
    [PunRPC]
    void SendAnimNaviguerOn(int pv)
    {
        for (int i = 0; i < singleton.listPlayer.Count; i++)
        {
            if (pv == singleton.listPlayer[i].GetComponent<PhotonView>().ViewID)
            {
                singleton.listPlayer[i].GetComponent<Animator>().SetBool("naviguer", true);
                singleton.listPlayer[i].transform.GetChild(0).GetChild(2).gameObject.GetComponent<Animator>().SetBool("naviguer", true);
            }
        }
    }


    #endregion




    #endregion
}
