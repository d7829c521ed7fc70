/*
 * Runs one networked crew member on a boat. The owning client walks, steers at the helm, aims a
 * cannon or repairs a boat part, depending on a PlayerState. Other clients ease toward the pose
 * received in OnPhotonSerializeView. Update reads the helm toggle, FixedUpdate dispatches on the
 * state, and trigger callbacks record which repair zone or ammunition the player touches. Cannon
 * aiming, repair and helm ownership changes run as RPCs to all clients. Shared state is the
 * particle manager's repair flag and the sound manager's hasWaitedForRepair and hasTouched flags,
 * which these steps set and clear.
 */
using Photon.Pun;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using TMPro;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class ControllerPlayer : MonoBehaviourPun, IPunObservable
{
    /// <summary>
    /// FixedUpdate switches on this value; Reload does nothing in that switch.
    /// </summary>
    public enum PlayerState
    {
        Free,Canon,Helm,Repair,Reload
    }

    public PlayerState state;

    /// <summary>
    /// Nothing in this class assigns it; InterractWithBarre only toggles the helm while it is true.
    /// </summary>
    public bool OnDrive;

    public int numberBato;

    public GameObject boat;

    private Vector3 velocity = Vector3.zero;

    private Transform head;

    private Vector3 lastPosition;

    private Rigidbody rg;

    private Vector3 pos;

    private float moveSpeed = 5f;

    [SerializeField]
    private float orbitSensi = 1f;

    [SerializeField]
    private float orbitDamp = 1f;

    private Rigidbody rgBato;
    private ControllerBoat cBoat;

    private PhotonView pv;

    private GameObject particleManager;

    /// <summary>
    /// Marks which repair zone the player is standing in; OnTriggerEnter keeps at most one of them
    /// true, and that flag picks both the part name the raycast must hit and the part Repair heals.
    /// </summary>
    private bool OnRepairSail, OnRepairThrusters, OnRepairGenerator;

    /// <summary>
    /// Seconds counted toward the next repair point; Repair adds one point each time it reaches 3.
    /// </summary>
    private float repairTimer;
    /// <summary>
    /// Smoothed copy of the boat's iRotation, used by FreeMovement and Pilotage to turn the player
    /// against the boat's turning.
    /// </summary>
    private float angleBoatal;

    private Vector3 localRotation;

    private Quaternion rotate;

    public bool haveMun;

    /// <summary>
    /// Cannon aim in degrees, each clamped to -45..45 and written to the local angles of the barrel
    /// and the base.
    /// </summary>
    private float rotationXCanon, rotationYCanon;
    public GameObject Canon;
    public GameObject positionCameraCanon;
    public Transform positionCanon;
    public Transform cam;

    [SerializeField]
    private GameObject shipHUD;

    private Singleton singleton;
    private SoundManagerFMOD FMOD;
    private ControllerCamera myCC;

    private float m_inputVertical;
    private float m_inputHorizontal;
    private float m_inputRotation;

    // Start is called before the first frame update
    void Start()
    {
        myCC = Camera.main.GetComponent<ControllerCamera>();
        FMOD = SoundManagerFMOD.GetInstance();
        singleton = Singleton.GetInstance();
        particleManager = GameObject.Find("ParticleManager");
        head = transform.Find("Ta_Tete");
        state = PlayerState.Free;
        // cBoat and the rigidbodies are set only here, and FreeMovement, Repair and Pilotage read
        // cBoat, so those paths depend on a boat being assigned at Start.
        if (boat)
        {
            rg = this.GetComponent<Rigidbody>();
            rgBato = boat.GetComponent<Rigidbody>();
            cBoat = boat.GetComponent<ControllerBoat>();
            // The player starts facing along the boat's right axis.
            transform.forward = boat.transform.right;
        }

        Cursor.lockState = CursorLockMode.Locked;

        pv = this.GetComponent<PhotonView>();
        // Only the owning client shows the ship HUD; remote copies hide theirs.
        if (pv.IsMine)
        {
            shipHUD.SetActive(true);
        }
        else
        {
            shipHUD.SetActive(false);
        }


        // LISTENER ------------------
        FMODUnity.StudioListener listener = this.gameObject.GetComponent<FMODUnity.StudioListener>();
        List<int> listernerIDs = new List<int>();
        FMOD.SetListener(listernerIDs);

        // SetListener fills the list, and the listener takes the index equal to the owner's actor
        // number minus one; for example, actor 2 gets listener 1, and if the list has fewer
        // entries the listener number is left unchanged.
        for (int i = 0; i < listernerIDs.Count; i++)
        {
            if (i == pv.OwnerActorNr - 1)
            {
                listener.ListenerNumber = i;
            }
        }
    }

    void Update()
    {
        // Runs before the ownership check, so the helm toggle is read on every client; the owner
        // test inside it filters input. Read once a frame, as the button press lasts one frame.
        InterractWithBarre();
    }

    void FixedUpdate()
    {
        // Only the owner runs the state machine; every other client just eases the copy toward the
        // received pose.
        if (pv.IsMine)
        {

            switch (state)
            {
                case PlayerState.Free:
                    if (pv.IsMine)
                    {
                        FreeMovement();
                    } 
                    break;
                case PlayerState.Canon:
                    // Each physics step in this state, the main camera is pointed at this cannon's
                    // view and the cannon's PhotonView is given to this player's owner before
                    // aiming.
                    Camera.main.GetComponent<ControllerCamera>().positionCameraCanon = positionCameraCanon;
                    Canon.gameObject.GetComponent<PhotonView>().TransferOwnership(pv.Owner);
                  
                    // Sent every FixedUpdate, so it is not buffered for players who join later.
                    this.photonView.RPC("CanonMovement", RpcTarget.All);
                    
                
                    
                    break;
                case PlayerState.Helm:
                    if (pv.IsMine)
                    {
                        Pilotage();
                    }
                    break;
                case PlayerState.Repair:

                    // Sent to all clients every physics step, so each copy advances its own
                    // repairTimer and heals using its own zone flags.
                    this.photonView.RPC("Repair", RpcTarget.All);

                    // hasWaitedForRepair gates the repair sound: it is cleared here and set again
                    // by RepairFeedback after 0.7 seconds, so the sound repeats about every 0.7
                    // seconds while repairing.
                    if (FMOD.hasWaitedForRepair)
                    {
                        FMOD.hasWaitedForRepair = false;
                        StartCoroutine("RepairFeedback");
                    }

                    break;
                case PlayerState.Reload:

                    break;
            }

            // HitFeedback plays the hit sound and clears hasTouched, so each raised flag gives one
            // sound.
            if (FMOD.hasTouched)
            {
                HitFeedback();
            }
        }
        else
        {
            // Non-owners only interpolate; FreeMovement's IsMine check sends them to the lerp
            // branch.
            FreeMovement();
        }
    }

    #region Controls

    private void FreeMovement()
    {

        // Remote copies only move toward the position and rotation received.
        if (!photonView.IsMine)
        {
            // Each call closes a fixed fraction of the gap; with a 0.02 s step, 5 × 0.02 closes
            // 10% of the remaining distance.
            transform.position = Vector3.Lerp(transform.position, latestPos, Time.deltaTime * 5);
            transform.rotation = Quaternion.Lerp(transform.rotation, latestRot, Time.deltaTime * 5);
        }
        else
        {
            m_inputHorizontal = Input.GetAxis("Horizontal");
            m_inputVertical = Input.GetAxis("Vertical");
            m_inputRotation = Input.GetAxisRaw("Mouse X");

            angleBoatal = Mathf.Lerp(angleBoatal, cBoat.iRotation, Time.deltaTime);

            pos = Vector3.zero;
            // Movement uses the player's own right and forward axes, at moveSpeed (5) units per
            // second at full input.
            pos += m_inputHorizontal * transform.right * Time.deltaTime * moveSpeed;
            pos += m_inputVertical * transform.forward * Time.deltaTime * moveSpeed;
            transform.position += pos;

            float rotationSpeed = 100;
            // Mouse yaw turns the player, minus half the smoothed boat turn times the boat's
            // forward speed; for example, angleBoatal 0.2 and iXspeed 3 subtract 0.3 degrees this
            // step.
            transform.Rotate(Vector3.up, m_inputRotation * rotationSpeed * Time.deltaTime - ((angleBoatal / 2) * cBoat.iXspeed));
        }

        if (photonView.IsMine && (OnRepairSail || OnRepairGenerator || OnRepairThrusters))
        {
            RaycastHit hit;
            // Casts up to 10 units along the camera's view with layer mask 256, which selects
            // layer 8 only.
            if (Physics.Raycast(cam.position, cam.forward, out hit, 10, 256))
            {
                // The hit must be the active zone's own part; pressing Interact while aiming at it
                // raises the repair effect at that part and switches to Repair.
                if (OnRepairGenerator)
                {
                    if(hit.collider.name == "Generator")
                    {
                        if (Input.GetButtonDown("Interact"))
                        {
                            particleManager.GetComponent<ControllerParticle>().launchRepair = true;
                            particleManager.GetComponent<ControllerParticle>().particlePosition = hit.collider.transform;
                            state = PlayerState.Repair;
                        }
                    }
                }
                else if (OnRepairSail)
                {
                    if (hit.collider.name == "Mat")
                    {
                        if (Input.GetButtonDown("Interact"))
                        {
                            particleManager.GetComponent<ControllerParticle>().launchRepair = true;
                            particleManager.GetComponent<ControllerParticle>().particlePosition = hit.collider.transform;
                            state = PlayerState.Repair;
                        }
                    }
                }else if (OnRepairThrusters)
                {
                    if(hit.collider.name == "Cube")
                    {
                        if (Input.GetButtonDown("Interact"))
                        {
                            particleManager.GetComponent<ControllerParticle>().launchRepair = true;
                            particleManager.GetComponent<ControllerParticle>().particlePosition = hit.collider.transform;
                            state = PlayerState.Repair;
                        }
                    }
                }
            }
        }
    }




    [PunRPC]
    private void CanonMovement()
    {
        // The player's rigidbody is put to sleep on every call, so physics does not move it while
        // aiming.
        this.GetComponent<Rigidbody>().Sleep();
        // Only the owner reads the mouse; on other clients this RPC only sleeps the rigidbody.
        if (cBoat && pv.IsMine) {

            // The player keeps its own pitch and takes yaw and roll from the cannon base, so it
            // turns with the cannon.
            transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, Canon.GetComponent<Tir>().socle.transform.rotation.eulerAngles.y, Canon.GetComponent<Tir>().socle.transform.rotation.eulerAngles.z);
            float rotationSpeed = 100;

            // Mouse Y tilts the barrel and Mouse X turns the base; both values build up across
            // calls and stop at 45 degrees either way.
            rotationXCanon -= Input.GetAxis("Mouse Y") * rotationSpeed * Time.deltaTime * 2;
            rotationXCanon = Mathf.Clamp(rotationXCanon, -45, 45);
            rotationYCanon -= Input.GetAxis("Mouse X") * rotationSpeed * Time.deltaTime * 2;
            rotationYCanon = Mathf.Clamp(rotationYCanon, -45, 45);
            
            Canon.GetComponent<Tir>().canonCylinder.transform.localEulerAngles = new Vector3(rotationXCanon, 0, 0);
            Canon.GetComponent<Tir>().socle.transform.localEulerAngles = new Vector3(0, -rotationYCanon, 0);
        }
    }

    [PunRPC]
    public void SetBoat(int number, string bato)
    {
        numberBato = number;
        // The object named by bato must exist in the scene, because Find returns null otherwise.
        transform.SetParent(GameObject.Find(bato).transform);
    }

    private void InterractWithBarre()
    {
        if (Input.GetButtonDown("Interact")&& OnDrive)
        {
            // Only the local owner toggles. Taking the helm moves boat ownership to this player on
            // all clients, and leaving the helm hands it back and frees the player.
            if (PhotonNetwork.LocalPlayer == pv.Owner)
            {
                if (state == PlayerState.Helm)
                {
                    
                    GetComponent<PhotonView>().RPC("StopOwnerShip", RpcTarget.All);
                    // Resets the head's yaw, which Pilotage turns with the mouse.
                    this.head.localEulerAngles = new Vector3(transform.eulerAngles.x, 0, 0);
                    state = PlayerState.Free;
                }
                else
                {
                    GetComponent<PhotonView>().RPC("TransferOwnerShip", RpcTarget.All);
                    state = PlayerState.Helm;
                }
            }
        }
            
    }


    [PunRPC]
    private void Repair()
    {
        repairTimer += Time.deltaTime;
        // One point per 3 seconds of accumulated time. A heal that reaches the part's maximum
        // turns off the repair effect, stops the sound loop and frees the player.
        if(repairTimer >= 3f)
        {
            repairTimer = 0;
            if (OnRepairGenerator && cBoat.generatorLife < cBoat.generatorMaxLife)
            {
                cBoat.generatorLife++;
                if (cBoat.generatorLife == cBoat.generatorMaxLife)
                {
                    particleManager.GetComponent<ControllerParticle>().launchRepair = false;
                    state = PlayerState.Free;
                    StopCoroutine("RepairFeedback");
                    FMOD.hasWaitedForRepair = true;
                }
                else
                {
                    particleManager.GetComponent<ControllerParticle>().launchRepair = true;
                }
                
            }
            
            if (OnRepairSail && cBoat.sailLife < cBoat.sailMaxLife)
            {
                cBoat.sailLife++;
                if (cBoat.sailLife == cBoat.sailMaxLife)
                {
                    particleManager.GetComponent<ControllerParticle>().launchRepair = false;
                    state = PlayerState.Free;
                    StopCoroutine("RepairFeedback");
                    FMOD.hasWaitedForRepair = true;
                }
                else
                {
                    particleManager.GetComponent<ControllerParticle>().launchRepair = true;
                }
            }
            if (OnRepairThrusters && cBoat.thrustersLife < cBoat.thrustersMaxLife)
            {
                cBoat.thrustersLife++;
                if (cBoat.thrustersLife == cBoat.thrustersMaxLife)
                {
                    particleManager.GetComponent<ControllerParticle>().launchRepair = false;
                    state = PlayerState.Free;
                    StopCoroutine("RepairFeedback");
                    FMOD.hasWaitedForRepair = true;
                }
                else
                {
                    particleManager.GetComponent<ControllerParticle>().launchRepair = true;
                }
            }
        }
        // This also ends the repair when the active part is already full, so starting on an
        // undamaged part exits on the first call.
        if(OnRepairGenerator && cBoat.generatorLife == cBoat.generatorMaxLife ||OnRepairSail&& cBoat.sailLife == cBoat.sailMaxLife || OnRepairThrusters && cBoat.thrustersLife == cBoat.thrustersMaxLife)
        {
            particleManager.GetComponent<ControllerParticle>().launchRepair = false;
            repairTimer = 0;
            state = PlayerState.Free;
            StopCoroutine("RepairFeedback");
            FMOD.hasWaitedForRepair = true;
        }

        // Interact cancels the repair; halving repairTimer keeps half the progress, so 2 s counted
        // leaves 1 s toward the next point.
        if(Input.GetButtonDown("Interact"))
        {
            particleManager.GetComponent<ControllerParticle>().launchRepair = false;

            repairTimer /= 2;
            state = PlayerState.Free;
            StopCoroutine("RepairFeedback");
            FMOD.hasWaitedForRepair = true;
        }
    }

    public void Pilotage()
    {
        if (cBoat)
        {
            angleBoatal = Mathf.Lerp(angleBoatal, cBoat.iRotation, Time.deltaTime);

            float rotationSpeed = 100;
            // At the helm the mouse turns only the head, not the body.
            this.head.Rotate(Vector3.up, Input.GetAxisRaw("Mouse X") * rotationSpeed * Time.deltaTime);

            
            // Helm input adds to the boat's targets on every physics step: full Vertical adds 0.01
            // to iXspeed and full Horizontal takes 0.001 off iRotation, and both keep building
            // while the key is held.
            cBoat.iXspeed += Input.GetAxis("Vertical") * 0.01f;
            cBoat.iRotation -= Input.GetAxis("Horizontal") * 0.001f;


            cBoat.iYspeed += Input.GetAxis("VerticalProp") * 0.05f;
            // Vertical thrust is not kept: when the VerticalProp axis reads zero, iYspeed is reset
            // to zero.
            if (Input.GetAxis("VerticalProp") == 0)
            {
                cBoat.iYspeed = 0;
            }

            // Boost applies two impulses based on propForce, then clears canBoost and resets
            // clockBoost; Jump does nothing until canBoost is true again.
            if (Input.GetButton("Jump") && cBoat.canBoost)
            {
                rgBato.AddForceAtPosition(cBoat.propForce * 2, cBoat.propulsionZone.transform.position, ForceMode.Impulse);
                rgBato.AddForce(cBoat.propForce * 10, ForceMode.Impulse);
                cBoat.clockBoost = 0;
                cBoat.canBoost = false;
            }

            // Uses the same turn compensation as FreeMovement, so the player turns with the boat
            // while steering.
            transform.Rotate(Vector3.up, -((angleBoatal / 2) * cBoat.iXspeed));

        }
        
    }

    private void OnTriggerEnter(Collider other)
    {
        // Entering a repair zone makes it the only active one; a trigger with any other name
        // leaves the zone flags unchanged.
        if (other.name == "GeneratorRepair")
        {
            OnRepairGenerator = true;
            OnRepairThrusters = false;
            OnRepairSail = false;
        }
        else if(other.name == "ThrustersRepair")
        {
            OnRepairThrusters = true;
            OnRepairGenerator = false;
            OnRepairSail = false;
        }else if(other.name == "SailRepair")
        {
            OnRepairSail = true;
            OnRepairGenerator = false;
            OnRepairThrusters = false;
        }
        else if(other.tag == "Munition" && Input.GetButtonDown("Interact"))
        {
            UnityEngine.Debug.Log("Take this");
            haveMun = true;
        }

    }

    private void OnTriggerStay(Collider other)
    {
        // Ammunition is taken only when Interact is pressed while touching a Munition-tagged
        // trigger; nothing in this class clears haveMun.
        if (other.tag == "Munition" &&Input.GetButtonDown("Interact"))
        {
            UnityEngine.Debug.Log("Take this");
            haveMun = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Leaving a zone clears only that zone's flag.
        if (other.name == "GeneratorRepair")
        {
            OnRepairGenerator = false;
        }
        else if (other.name == "ThrustersRepair")
        {
            OnRepairThrusters = false;
        }
        else if (other.name == "SailRepair")
        {
            OnRepairSail = false;
        }
    }
    #endregion

    #region Sound
    private void HitFeedback()
    {
        FMOD.PlayFeedbackHit(transform);
        FMOD.hasTouched = false;
    }

    /// <summary>
    /// Plays one repair sound, then after 0.7 s reopens the gate that FixedUpdate checks before
    /// starting the next one; Repair stops it by the same name.
    /// </summary>
    private IEnumerator RepairFeedback()
    {
        RepairSound();
        yield return new WaitForSeconds(0.7f);
        FMOD.hasWaitedForRepair = true;
    }

    void RepairSound()
    {
        FMOD.PlayRepair(transform.position);
    }

    #endregion


    /// <summary>
    /// Gives the boat and every player listed for it to the helm player's owner. Boats are told
    /// apart by whether their name contains "1"; every other boat uses the second list.
    /// </summary>
    [PunRPC]
    private void TransferOwnerShip()
    {
        
        cBoat.gameObject.GetComponent<PhotonView>().TransferOwnership(pv.Owner);
        if (cBoat.name.Contains("1"))
        {
            for(int i = 0; i< singleton.listPlayerB1.Count; i++)
            {
                singleton.listPlayerB1[i].GetComponent<PhotonView>().TransferOwnership(pv.Owner);
            }
        }
        else
        {
            for(int i = 0; i<singleton.listPlayerB2.Count; i++)
            {
                singleton.listPlayerB2[i].GetComponent<PhotonView>().TransferOwnership(pv.Owner);
            }
        }


    }

    [PunRPC]
    private void StopOwnerShip()
    {
       
        // Gives each listed player back to the PlayerList entry at the same position. Boat-1
        // players take entries 0..n-1, and boat-2 entries start after the boat-1 count; with two
        // boat-1 players, boat-2 index 0 maps to PlayerList[2]. This needs the lists to follow
        // PlayerList order.
        if (cBoat.name.Contains("1"))
        {
            for (int i = 0; i < singleton.listPlayerB1.Count; i++)
            {
                singleton.listPlayerB1[i].GetComponent<PhotonView>().TransferOwnership(PhotonNetwork.PlayerList[i]);
            }
        }
        else
        {
            for (int i = 0; i < singleton.listPlayerB2.Count; i++)
            {
                singleton.listPlayerB2[i].GetComponent<PhotonView>().TransferOwnership(PhotonNetwork.PlayerList[i + singleton.listPlayerB1.Count]);
            }
        }
    }
    private Vector3 latestPos;
    private Quaternion latestRot;
    /// <summary>
    /// The owner writes position and then rotation, and readers take them in the same order;
    /// FreeMovement eases remote copies toward these values.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
        }
        else
        { 
            latestPos = (Vector3)stream.ReceiveNext();
            latestRot = (Quaternion)stream.ReceiveNext();
            
        }
    }
}
