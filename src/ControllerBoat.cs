using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Photon.Pun;
using TMPro;
using UnityEngine;

public class ControllerBoat : MonoBehaviour, IPunObservable
{
    #region PRIVATE VARIABLES
    private Vector3 oldRight;
    private Rigidbody rb;
    private float defaultDrag;
    public GameObject propulsionZone;
    private GameObject propH;
    private GameObject babordPropZone;
    private GameObject tribordPropZone;
    private float timerWarning;

    //Stabilization
    private GameObject stabARG;
    private GameObject stabAVG;
    private GameObject stabARD;
    private GameObject stabAVD;

    //DamageZone
    private GameObject thrustersDZ;
    private GameObject generatorDZ;
    private GameObject sailAvDZ;
    private GameObject sailArDZ;

    //Life declaration
    public float thrustersLife;
    public float generatorLife;
    private float impulsePower = 500;
    public float shipLife = 10;
    public float sailLife;
    public float thrustersMaxLife = 3;
    public float generatorMaxLife = 5;
    public float sailMaxLife = 4;

    //Speed Value
    public float iXspeed = 0;
    public float iYspeed = 0;
    public float iRotation = 0;

    //Forward direction check
    public float angle;

    //Speed indicator for acceleration and rotation animation
    public float iXspeedIndicator = 0;
    public float iYspeedIndicator = 0;
    public float iRotationIndicator = 0;

    //Stabilization boat
    private float diff;

    [SerializeField] private bool hasSideThrust;

    //Boost variables
    public float clockBoost;
    public bool canBoost;
    public bool boost;

    //Stop the boat
    private bool stahp;

    private bool checkHUD;
    public bool checkStab;
    private bool checkDZ;
    private bool checkWarningZone;
    private bool checkBoat;

    private GameObject topWarning;
    private GameObject bottomWarning;

    [SerializeField] private float multiplierAccel = 1;
    private float accelValueY = 1000;
    public float accelValueX = 2000;

    //Boost clock cooldown
    private float timerBoost = 10;

    //Max Boat Speed (Not use but usefull)
    private float maxSpeed = 20;

    private float energyMax = 500;
    private float energy = 50;

    //Energy Variables
    private float clockEnergy;
    private float timerEnergy =.5f;

    private Camera camera;
    public Vector3 propForce;
    private Vector3 babordPropForce;
    private Vector3 tribordPropForce;

    private GameObject crewTrigger;
    private int crewMember;
    private Singleton singleton;

    //FMOD
    private SoundManagerFMOD FMOD;

    //PRIVATE BOOLEANS
    private int alarmInstance;
    private int motorInstance;
    private int sailBrokenInstance;
    private int generatorBrokenInstance;
    private int frameCreakInstance;
    private int soundtrack;

    private bool alarm;
    private bool motorIsBroken;
    private bool generatorIsBroken;
    private bool sailIsBroken;

    //HELP TRANSFORMS FOR FMOD SOUNDS
    private GameObject tempTR;
    private GameObject soundGR;
    private GameObject soundSR;
    private GameObject soundTR;
    #endregion

    #region PUBLIC VARIABLES
    public GameObject needleLogPos;
    public GameObject needleAltimeter;
    public GameObject needleThrustRotation;

    public List<Vector3> degatsList = new List<Vector3>();
    public float fuelJaugeIndicator = 0.02f;
    public float carburant = 100;
    public float carburantMax = 5000;
    public bool speed;
    public bool miniStorm;
    private float miniStormTimer;
    public bool unstable;
    private float unstableTimer;
    private int tourne;
    private bool left;
    public bool death;
    private bool hasCarburant = true; 
    #endregion

    #region SERIALIZED VARIABLES
    [SerializeField] private GameObject FXPropulseurNormaux;
    [SerializeField] private GameObject FXPropulseurSmoke;
    [SerializeField] private GameObject FXPropulseurBoost;
    #endregion

    #region OTHER VARIABLES

    //GameObject for an enemi decting
    private GameObject enemyBoat;
    private float angleNeedleThrustRot = -58;
    private float needleAltimeterFactor = 300;
    private float stormTimer = 1;
    private float speedTimer = 2;
    #endregion

    /// <summary>
    /// Runs once before the first Update. The Find(...).gameObject lookups below expect the named
    /// children to exist on the boat prefab.
    /// </summary>
    private void Start()
    {

        //Get the singleton
        singleton = Singleton.GetInstance();

        //Get instances for FMOD
        FMOD = SoundManagerFMOD.GetInstance();
        alarmInstance = FMOD.InitInstance("event:/FX/Secondary/Alarm0hp");
        motorInstance = FMOD.InitInstance("event:/FX/Secondary/Motor");
        frameCreakInstance = FMOD.InitInstance("event:/Ambiant/FrameCreakContainer");
        generatorBrokenInstance = 0;
        sailBrokenInstance = 0;

        //Launch coroutines
        StartCoroutine("StartSound");

        //Initialize booleans
        alarm = false;
        motorIsBroken = false;
        generatorIsBroken = false;
        sailIsBroken = false;

        //variable for the camera
        camera = Camera.main;

        //Set the life of the sail from its maximum
        sailLife = sailMaxLife - 2;

        //Set the life of the thrusters from their maximum
        thrustersLife = thrustersMaxLife - 2;

        //Set the life of the generator from its maximum
        generatorLife = generatorMaxLife - 2;

        //Multiply the acceleration values
        accelValueX *= multiplierAccel;
        // The vertical factor gets one more than the multiplier: with multiplierAccel 1,
        // accelValueY goes from 1000 to 2000 while accelValueX stays 2000.
        accelValueY *= multiplierAccel + 1;

        //second right of the boat to check angle
        oldRight = transform.right;

        //Rigidbody of the boat
        rb = gameObject.GetComponent<Rigidbody>();

        // Kept so that releasing the Stop button restores the inspector drag instead of a fixed
        // value.
        defaultDrag = rb.drag;

        //Define the gameObject of the propeller and its propulsion zone
        propulsionZone = transform.Find("PropHorizontale/PropulsionZone").gameObject;
        propH = transform.Find("PropHorizontale").gameObject;

        //Just check
        singleton.CheckLog("propulsionZone", propulsionZone);
        singleton.CheckLog("propH", propH);

        //If the boat has 2 arm for rotate
        if (hasSideThrust)
        {

            //Define the gameObject of the 2 side propeliers
            babordPropZone = transform.Find("BabordProp").gameObject;
            tribordPropZone = transform.Find("TribordProp").gameObject;

            //Just check
            singleton.CheckLog("babordPropZone", babordPropZone);
            singleton.CheckLog("tribordPropZone", tribordPropZone);

        }

        //If these gameObjects are not null, the game knows the boat is ready
        if (propulsionZone != null && propH != null && (!hasSideThrust || (babordPropZone != null && tribordPropZone != null)))
        {
            checkBoat = true;
        }

        //Define the gameObject of warning zone
        topWarning = GameObject.Find("TopWarning");
        bottomWarning = GameObject.Find("BottomWarning");


        //Just check

        singleton.CheckLog("topWarning", topWarning);
        singleton.CheckLog("bottomWarning", bottomWarning);

        //If the 2 gameObjects are not null, the game knows the boat is ready
        if (topWarning != null && bottomWarning != null)
        {
            checkWarningZone = true;
        }

        //FANCY stab
        //Find the 4 stab GameObject with their names
        stabARD = transform.Find("FlotteurARD").gameObject;
        stabARG = transform.Find("FlotteurARG").gameObject;
        stabAVD = transform.Find("FlotteurAVD").gameObject;
        stabAVG = transform.Find("FlotteurAVG").gameObject;

        //Just check
        singleton.CheckLog("stabARD", stabARD);
        singleton.CheckLog("stabARG", stabARG);
        singleton.CheckLog("stabAVG", stabAVG);
        singleton.CheckLog("stabAVD", stabAVD);

        //If the 4 stab GameObject are not null, the game knows the boat is stabilize
        if (stabARD != null && stabAVG != null && stabAVD != null && stabARG != null)
        {
            checkStab = true;
        }

        
        // Find the 4 GameObject with their names

        thrustersDZ = transform.Find("DamageZone/Thrusters").gameObject;
        generatorDZ = transform.Find("DamageZone/Generator").gameObject;
        sailAvDZ = transform.Find("DamageZone/SailAv").gameObject;
        sailArDZ = transform.Find("DamageZone/SailAr").gameObject;

        //Just check
        singleton.CheckLog("thrustersDZ", thrustersDZ);
        singleton.CheckLog("generatorDZ", generatorDZ);
        singleton.CheckLog("sailAvDZ", sailAvDZ);
        singleton.CheckLog("sailArDZ", sailArDZ);

        //If the 4 damage zones are not null, the game knows the damage zones are ready

        if (sailAvDZ != null && sailArDZ != null && generatorDZ != null && thrustersDZ != null)
        {
            checkDZ = true;
        }


        tempTR = null;
        soundGR = null;
        soundSR = null;
        soundTR = null;

        //Find a child named RepairZone to find other childs specified under
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).name == "RepairZone")
            {
                tempTR = transform.GetChild(i).gameObject;
            }
        }

        //Look for the right GameObjects

        if (tempTR != null)
        {
            for (int j = 0; j < tempTR.transform.childCount; j++)
            {
                if (tempTR.transform.GetChild(j).name == "GeneratorRepair")
                {
                    soundGR = tempTR.transform.GetChild(j).gameObject;
                }

                if (tempTR.transform.GetChild(j).name == "SailRepair")
                {
                    soundSR = tempTR.transform.GetChild(j).gameObject;
                }

                if (tempTR.transform.GetChild(j).name == "ThrustersRepair")
                {
                    soundTR = tempTR.transform.GetChild(j).gameObject;
                }
            }
        }

        //Set the carburant
        carburant = carburantMax / 2;

        //Look for an enemy!!
        FindEnemy();  
    }

    /// <summary>
    /// Frame order matters: energy, hazards and needles first, then fuel, effects, clamping,
    /// forces, damage sounds, and the gauge last so it shows this frame's fuel.
    /// </summary>
    private void Update()
    {
        GenerateEnergy();
        ArenaEffect();

        NeedleFollowEnemy();


        // The needle swings from -66 degrees at full left (iRotation -1) to 50 at full right
        // (iRotation 1), around -8 at rest.
        needleThrustRotation.transform.localEulerAngles = new Vector3(-14, 0, -8 + angleNeedleThrustRot * iRotation);

        // One unit of needle travel per 300 world units of altitude: at y = 150 the needle sits at
        // 0.5.
        needleAltimeter.transform.localPosition = new Vector3(0, transform.position.y / needleAltimeterFactor, 0);

        // Burn scales with forward thrust: at iXspeed 1.5 it is 7.5 units per second, so a 2500
        // tank lasts about 333 seconds at full throttle. This uses iXspeed before the clamp
        // further down.
        carburant -= Time.deltaTime * iXspeed *5;

        // An empty tank halves forward and side thrust, and any refuel restores full power on the
        // next frame. This overwrites the value set from multiplierAccel in Start.
        if (carburant <= 0)
        {
            hasCarburant = false;
            carburant = 0;
            accelValueX = 1000;
        }
        else
        {
            hasCarburant = true;
            accelValueX = 2000;
        }

        //Return the angle in radians
        angle = Mathf.Acos(Vector3.Dot(oldRight, transform.right));

        //If boost=true, play the VFX
        if (boost)
        {
            if (FXPropulseurBoost != null)
            {
                for (int i = 0; i < FXPropulseurBoost.transform.childCount; i++)
                {
                    FXPropulseurBoost.transform.GetChild(i).GetComponent<ParticleSystem>().Play();

                }
            }
            

            //After play the VFX, boost is false
            boost = false;
        }

        // Smoke plays only while thrusting on an empty tank, normal exhaust only while thrusting
        // with fuel, and both stop at zero thrust.
        if (iXspeed != 0)
        {
            if (hasCarburant == true)
            {
                for (int i = 0; i < FXPropulseurSmoke.transform.childCount; i++)
                {
                    FXPropulseurSmoke.transform.GetChild(i).GetComponent<ParticleSystem>().Stop();

                }
                for (int i = 0; i < FXPropulseurNormaux.transform.childCount; i++)
                {
                    FXPropulseurNormaux.transform.GetChild(i).GetComponent<ParticleSystem>().Play();

                }
            }
            else
            {
                for (int i = 0; i < FXPropulseurSmoke.transform.childCount; i++)
                {
                    FXPropulseurSmoke.transform.GetChild(i).GetComponent<ParticleSystem>().Play();

                }

                for (int i = 0; i < FXPropulseurNormaux.transform.childCount; i++)
                {
                    FXPropulseurNormaux.transform.GetChild(i).GetComponent<ParticleSystem>().Stop();

                }
            }
            
        }
        else
        {
            for (int i = 0; i < FXPropulseurSmoke.transform.childCount; i++)
            {
                FXPropulseurSmoke.transform.GetChild(i).GetComponent<ParticleSystem>().Stop();

            }

            for (int i = 0; i < FXPropulseurNormaux.transform.childCount; i++)
            {
                FXPropulseurNormaux.transform.GetChild(i).GetComponent<ParticleSystem>().Stop();

            }
        }


        

        //Securies the thrust value to 1.5
        if (iXspeed < 0)
        {            
            iXspeed = 0;           
        }
        else if (iXspeed > 1.5f)
        {
            iXspeed = 1.5f;
        }

        //Securies the vertical thrust value to -1,1
        if (iYspeed < -1)
        {
            iYspeed = -1;
        }
        else if (iYspeed > 1)
        {
            iYspeed = 1;
        }

        //Securies the horizontal thrust value to -1,1
        if (iRotation < -1)
        {
            iRotation = -1;
        }
        else if (iRotation > 1)
        {
            iRotation = 1;
        }

        //Makes the boat's propels move
        if (checkBoat == true)
        {

            //Rotates the boat's propeller
            propH.transform.localEulerAngles = new Vector3(0, 90 + (45 * iRotation), 0);

            //Adds vertical thrust to the boat
            rb.AddForce(new Vector3(0, iYspeed * accelValueY, 0));
            //Adds forward thrust at the propulsion zone
            propForce = propulsionZone.transform.forward * accelValueX * iXspeed;
            // Applied at the propeller position, so turning the propeller with iRotation also
            // produces torque.
            rb.AddForceAtPosition(propForce, propulsionZone.transform.position);

            //If the boat has a rotation propeller
            if (hasSideThrust)
            {
                //verification of babord side admission
                if (iRotation < -0.1)
                {
                    //activate the babord side
                    babordPropForce = babordPropZone.transform.forward * accelValueX * Mathf.Abs(iRotation) / 2 * iXspeed;                    
                    rb.AddForceAtPosition(babordPropForce, babordPropZone.transform.position);
                }
                //verification of tribord side admission
                else if (iRotation > 0.1)
                {
                    //Enable tribord side
                    tribordPropForce = tribordPropZone.transform.forward * accelValueX * Mathf.Abs(iRotation) / 2 * iXspeed;                    
                    rb.AddForceAtPosition(tribordPropForce, tribordPropZone.transform.position);
                }
            }
        }

        //Clock to wait before a new boost
        if (timerBoost <= clockBoost)
        {
            canBoost = true;
        }
        else
        {
            clockBoost += Time.deltaTime;
        }


        //Si le bateau stop, on met le drag du bateau à 1
        if (Input.GetButton("Stop"))
        {
            stahp = true;
        }
        else
        {
            stahp = false;
        }

        // Drag 1 applies only while the button is held; on release drag returns to the value read
        // in Start.
        if (stahp == true)
        {
            rb.drag = 1;
        }
        else
        {
            rb.drag = defaultDrag;
        }


        //Verification of stab zone
        if (checkStab == true)
        {
            //Call Stabilization function
            Stabilize();
        }


        //Verification of warning zone
        if (checkWarningZone)
        {

            //Verification of bottom zone
            if (transform.position.y < bottomWarning.transform.position.y)
            {
                Debug.Log("Warning! Altitude is too low!");
            }

            //Verification of top zone
            if (transform.position.y > topWarning.transform.position.y)
            {
                Debug.Log("Warning! Altitude is too high!");
            }
        }

        //Update the direction of the boat
        oldRight = transform.right;

        //check if the ship has no life
        if (shipLife <= 0)
        {
            rb.useGravity = true;

            //Play the alarm instance
            if(!alarm)
            {
                FMOD.PlayInstance(alarmInstance, transform, rb);
                alarm = true;
            }
            
        }

        else if (shipLife > 0 && alarm)
        {
            //Stop the alarm
            FMOD.StopOneSound(alarmInstance);
            alarm = false;
        }
        

        // The broken flag is sent on every frame while thrustersLife stays at or below zero; it is
        // cleared once when life comes back.
        if (thrustersLife <= 0)
        {
            FMOD.SetMotorAsBroken(1, motorInstance);
            motorIsBroken = true;
            
        }

        else if (thrustersLife > 0 && motorIsBroken)
        {
            FMOD.SetMotorAsBroken(0, motorInstance);
            motorIsBroken = false;
        }


        // The FMOD instance is created lazily on the first breakdown (0 means not created yet) and
        // reused for later breakdowns.
        if (sailLife <= 0 && sailIsBroken == false)
        {
            sailIsBroken = true;
            if (sailBrokenInstance == 0)
            {
                sailBrokenInstance = FMOD.InitInstance("event:/FX/Main/SailBroken");
                FMOD.PlayInstance(sailBrokenInstance, soundSR.transform, rb);
            }
            else
            {
                FMOD.PlayInstance(sailBrokenInstance, soundSR.transform, rb);
            }
            
        }

        else if (sailLife > 0 && sailIsBroken)
        {
            sailIsBroken = false;
            FMOD.StopOneSound(sailBrokenInstance);
        }


        // Same pattern as the sail: one lazily created instance, started on entering the broken
        // state and stopped on repair.
        if (generatorLife <= 0 && generatorIsBroken == false)
        {
            generatorIsBroken = true;
            if(generatorBrokenInstance == 0)
            {
                generatorBrokenInstance = FMOD.InitInstance("event:/FX/Main/GeneratorBroken");
                FMOD.PlayInstance(generatorBrokenInstance, soundGR.transform, rb);
            }
            else
            {
                FMOD.PlayInstance(generatorBrokenInstance, soundGR.transform, rb);
            }
            
        }

        else if (generatorLife > 0 && generatorIsBroken)
        {
            generatorIsBroken = false;
            FMOD.StopOneSound(generatorBrokenInstance);
        }

        // Fuel as a fraction of the tank, 0 to 1: 2500 / 5000 gives 0.5.
        fuelJaugeIndicator = carburant / carburantMax;
    }

    /// <summary>
    /// Each float is pulled toward the hull's height with a force of 500 per unit of offset, at its
    /// own position, which gives a torque that levels roll and pitch.
    /// </summary>
    private void Stabilize()
    {
        //Stabilitation only on the y axis

        //Assign the difference between the boat and the stab position in y
        diff = transform.position.y - stabARD.transform.position.y;

        //Adds an elevation force to the boat's stabilizer
        rb.AddForceAtPosition(Vector3.up * diff * 500, stabARD.transform.position);


        //Assign the difference between the boat and the stab position in y
        diff = transform.position.y - stabARG.transform.position.y;

        //Adds an elevation force to the boat's stabilizer
        rb.AddForceAtPosition(Vector3.up * diff * 500, stabARG.transform.position);


        //Assign the difference between the boat and the stab position in y
        diff = transform.position.y - stabAVD.transform.position.y;

        //Adds an elevation force to the boat's stabilizer
        rb.AddForceAtPosition(Vector3.up * diff * 500, stabAVD.transform.position);


        //Assign the difference between the boat and the stab position in y
        diff = transform.position.y - stabAVG.transform.position.y;

        //Adds an elevation force to the boat's stabilizer
        rb.AddForceAtPosition(Vector3.up * diff * 500, stabAVG.transform.position);


        //Check if both boat thrust are not used for stopping the stabilisation below
        if (iYspeed < 0.1 && iYspeed > -0.1)
        {
            if (rb.useGravity == false)
            {
                //Assign the force in y
                diff = rb.velocity.y;

                //Adds a lower force to make the boat stable
                rb.AddForce(Vector3.up * -diff * 200);
            }
        }

    }    

    /// <summary>
    /// Applies the hazards set by the arena trigger flags. The flags are kept up to date by
    /// OnTriggerEnter, OnTriggerStay and OnTriggerExit.
    /// </summary>
    private void ArenaEffect()
    {
        //Generate carburant
        if (miniStorm == true)
        {
            // Refuels 10 units per second up to carburantMax.
            carburant += Time.deltaTime * 10;

            if (carburant > carburantMax)
            {                
                carburant = carburantMax;
            }
        }

        //Boat turn left or right
        if (unstable == true)
        {
            if (left == true)
            {
                // Turbulence drifts the turn input by 0.1 per second. Update clamps it to -1..1
                // afterward.
                iRotation -= Time.deltaTime/10;
            }
            else
            {
                iRotation += Time.deltaTime / 10;
            }

            //Damage by electric and storm
            miniStormTimer -= Time.deltaTime;
            // Int Range(1, 4) excludes 4, so the next strike comes after 1, 2 or 3 seconds. Each
            // strike has a 50% chance of hitting the sail and a 50% chance of hitting the hull.
            if (miniStormTimer <= 0)
            {
                if(UnityEngine.Random.Range(0,2) == 0)
                {
                    if (UnityEngine.Random.Range(0, 2) == 0)
                    {
                        FMOD.PlayThunder(transform);
                    }
                    else
                    {
                        FMOD.PlayRock(transform);
                    }
                    
                    // Only an exact zero sends sail hits to the hull; decrements of 1 from whole
                    // numbers do reach it exactly.
                    if (sailLife == 0)
                    {
                        shipLife--;
                    }
                    else
                    {
                        sailLife--;
                    }
                }
                else
                {
                    shipLife--;
                }
                miniStormTimer = UnityEngine.Random.Range(1, 4);
            }

            //To turn the boat
            unstableTimer -= Time.deltaTime;
            if (unstableTimer <= 0)
            {
                tourne = UnityEngine.Random.Range(0, 50);

                // Range(0, 50) yields 0 to 49, so the drift direction flips with a 10 in 50 (20%)
                // chance each time.
                if (tourne >= 40)
                {
                    left = !left;
                }

                // Yields 1 to 5. Values 1 to 4 pick a float and 5 gives no kick. The impulse grows
                // with the index, 180 × temp: 180 at ARD up to 720 at AVG, up or down at even
                // odds.
                int temp = UnityEngine.Random.Range(1, 6);

                //Si c'est le stabARD
                if (temp == 1)
                {
                    if (UnityEngine.Random.Range(0, 2) == 0)
                    {
                        rb.AddForceAtPosition(Vector3.up * 180 * temp, stabARD.transform.position, ForceMode.Impulse);
                    }
                    else
                    {
                        rb.AddForceAtPosition(-Vector3.up * 180 * temp, stabARD.transform.position, ForceMode.Impulse);
                    }

                    //Si c'est le stabARG
                }
                else if (temp == 2)
                {
                    if (UnityEngine.Random.Range(0, 2) == 0)
                    {
                        rb.AddForceAtPosition(Vector3.up * 180 * temp, stabARG.transform.position, ForceMode.Impulse);
                    }
                    else
                    {
                        rb.AddForceAtPosition(-Vector3.up * 180 * temp, stabARG.transform.position, ForceMode.Impulse);
                    }


                    //Si c'est le stabAVD
                }
                else if (temp == 3)
                {
                    if (UnityEngine.Random.Range(0, 2) == 0)
                    {
                        rb.AddForceAtPosition(Vector3.up * 180 * temp, stabAVD.transform.position, ForceMode.Impulse);
                    }
                    else
                    {
                        rb.AddForceAtPosition(-Vector3.up * 180 * temp, stabAVD.transform.position, ForceMode.Impulse);
                    }


                    //Si c'est le stabAVG
                }
                else if (temp == 4)
                {
                    if (UnityEngine.Random.Range(0, 2) == 0)
                    {
                        rb.AddForceAtPosition(Vector3.up * 180 * temp, stabAVG.transform.position, ForceMode.Impulse);
                    }
                    else
                    {
                        rb.AddForceAtPosition(-Vector3.up * 180 * temp, stabAVG.transform.position, ForceMode.Impulse);
                    }
                }

                // The next kick comes every 0.2 to 0.5 seconds.
                unstableTimer = UnityEngine.Random.Range(0.2f, 0.5f);
            }
        }


        //speed boost
        if (speed == true)
        {
            rb.AddForce(transform.right * 20000);
            speedTimer -= Time.deltaTime;
            if (speedTimer <= 0)
            {
                speed = false;
            }
        }

    }

    /// <summary>
    /// Adds energy every 0.5 seconds, scaled by sail health. A full sail gives 2 per tick and a
    /// destroyed sail gives 1. At 2 of 4 that is 1.5 per tick, 3 per second. The total is capped at
    /// 500.
    /// </summary>
    private void GenerateEnergy()
    {
        if (timerEnergy <= clockEnergy)
        {
            energy += 1 * (1 + sailLife / sailMaxLife);
            clockEnergy = 0;
        }
        else
        {
            clockEnergy += Time.deltaTime;
        }

        if (energy > energyMax)
        {
            energy = energyMax;
        }

    }

    //When the ship suffered damages
    [PunRPC]
    public void GetHit(string name, Vector3 position)
    {

        //If the tag of the hitbox is SailAr or SailAv
        if(name == "SailAr" || name == "SailAv")
        {
            //Check if the sail still have life 
            if (sailLife > 0)
            {
                //Substract a life
                sailLife--;

                FMOD.PlaySailHit(transform);
            }
            else
            {
                //Substract a life
                shipLife--;
            }
        }

        //If the tag of the hitbox is Thrusters
        else if (name == "Thrusters")
        {
            //Check if the thrusters still have life 
            if (thrustersLife > 0)
            {
                //Substract a life
                thrustersLife--;
                FMOD.PlayMotorHit(transform);
            }
            else
            {
                //Substract a life
                shipLife--;
            }
        }


        //If the tag of the hitbox is Generator
        else if (name == "Generator")
        {
            //Check if the Generator still have life 
            if (generatorLife > 0)
            {
                //Substract a life
                generatorLife--;
                FMOD.PlayGeneratorHit(transform);
            }
            else
            {
                //Substract a life
                shipLife--;
            }
        }

        //Or, you're hit on the hull
        else
        {
            shipLife--;
            degatsList.Add(position);
        }

        Debug.Log(" Ship Life : " + shipLife +"\n Sail Life : " + sailLife + "\n Thrusters Life : " + thrustersLife + "\n Generator Life : " + generatorLife);
       
    }

    //Add forces to the boat If the boat suffers explosion
    [PunRPC]
    public void ApplyExploForce(Vector3Int _v)
    {
        //Si le degat est sur X
        if (_v.x < 0)
        {
            //Et si le degat est en bas
            if (_v.y < 0)
            {
                //Et que si le degat est en Arr
                if (_v.z < 0)
                {
                    Debug.Log("ARGB");

                    //Ajout d'une force sur les flotteurs ARG
                    rb.AddForceAtPosition(-Vector3.up * impulsePower, stabARG.transform.position);
                    rb.AddForceAtPosition(Vector3.right * impulsePower, stabARG.transform.position);

                    //Ajout d'une force sur les flotteurs AVD
                    rb.AddForceAtPosition(Vector3.up * impulsePower / 2, stabAVD.transform.position);
                    rb.AddForceAtPosition(-Vector3.right * impulsePower / 2, stabAVD.transform.position);
                }
                else
                {
                    Debug.Log("AVGB");

                    //Ajout d'une force sur les flotteurs AVG
                    rb.AddForceAtPosition(-Vector3.up * impulsePower, stabAVG.transform.position);
                    rb.AddForceAtPosition(Vector3.right * impulsePower, stabAVG.transform.position);

                    //Ajout d'une force sur les flotteurs ARD
                    rb.AddForceAtPosition(Vector3.up * impulsePower / 2, stabARD.transform.position);
                    rb.AddForceAtPosition(-Vector3.right * impulsePower / 2, stabARD.transform.position);
                }
            }
            else
            {
                if (_v.z < 0)
                {
                    Debug.Log("ARGH");
                    //Ajout d'une force sur les flotteurs ARG
                    rb.AddForceAtPosition(Vector3.up * impulsePower, stabARG.transform.position);
                    rb.AddForceAtPosition(-Vector3.right * impulsePower, stabARG.transform.position);

                    //Ajout d'une force sur les flotteurs AVD
                    rb.AddForceAtPosition(-Vector3.up * impulsePower / 2, stabAVD.transform.position);
                    rb.AddForceAtPosition(Vector3.right * impulsePower / 2, stabAVD.transform.position);
                }
                else
                {
                    Debug.Log("AVGH");
                    //Ajout d'une force sur les flotteurs AVG
                    rb.AddForceAtPosition(Vector3.up * impulsePower, stabAVG.transform.position);
                    rb.AddForceAtPosition(-Vector3.right * impulsePower, stabAVG.transform.position);

                    //Ajout d'une force sur les flotteurs ARD
                    rb.AddForceAtPosition(-Vector3.up * impulsePower / 2, stabARD.transform.position);
                    rb.AddForceAtPosition(Vector3.right * impulsePower / 2, stabARD.transform.position);
                }
            }
        }

        //Si le degat est sur Z
        else
        {
            if (_v.y < 0)
            {
                if (_v.z < 0)
                {
                    Debug.Log("ARDB");
                    //Ajout d'une force sur les flotteurs ARD
                    rb.AddForceAtPosition(-Vector3.up * impulsePower, stabARD.transform.position);
                    rb.AddForceAtPosition(-Vector3.right * impulsePower, stabARD.transform.position);

                    //Ajout d'une force sur les flotteurs AVG
                    rb.AddForceAtPosition(Vector3.up * impulsePower / 2, stabAVG.transform.position);
                    rb.AddForceAtPosition(Vector3.right * impulsePower / 2, stabAVG.transform.position);
                }
                else
                {
                    Debug.Log("AVDB");
                    //Ajout d'une force sur les flotteurs AVD
                    rb.AddForceAtPosition(-Vector3.up * impulsePower, stabAVD.transform.position);
                    rb.AddForceAtPosition(-Vector3.right * impulsePower, stabAVD.transform.position);

                    //Ajout d'une force sur les flotteurs ARG
                    rb.AddForceAtPosition(Vector3.up * impulsePower / 2, stabARG.transform.position);
                    rb.AddForceAtPosition(Vector3.right * impulsePower / 2, stabARG.transform.position);
                }
            }
            else
            {
                if (_v.z < 0)
                {
                    Debug.Log("ARDH");
                    //Ajout d'une force sur les flotteurs ARD
                    rb.AddForceAtPosition(Vector3.up * impulsePower, stabARD.transform.position);
                    rb.AddForceAtPosition(Vector3.right * impulsePower, stabARD.transform.position);

                    //Ajout d'une force sur les flotteurs AVG
                    rb.AddForceAtPosition(-Vector3.up * impulsePower / 2, stabAVG.transform.position);
                    rb.AddForceAtPosition(-Vector3.right * impulsePower / 2, stabAVG.transform.position);
                }
                else
                {
                    Debug.Log("AVDH");
                    //Ajout d'une force sur les flotteurs AVD
                    rb.AddForceAtPosition(Vector3.up * impulsePower, stabAVD.transform.position);
                    rb.AddForceAtPosition(Vector3.right * impulsePower, stabAVD.transform.position);
                    
                    //Ajout d'une force sur les flotteurs ARG
                    rb.AddForceAtPosition(-Vector3.up * impulsePower / 2, stabARG.transform.position);
                    rb.AddForceAtPosition(-Vector3.right * impulsePower / 2, stabARG.transform.position);
                }
            }
        }
    }

    private void Boost()
    {
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }

    //Detect if a player is in the boat? else a enemy player?
    private void OnTriggerEnter(Collider other)
    {
        //Add a player
        if (other.tag == "Player")
        {
            crewMember++;
        }

        if(other.tag == "Speed")
        {
            speed = true;
            speedTimer = 2;
        }

        if(other.tag == "MiniStorm")
        {
            miniStorm = true;
        }

        if(other.tag == "Turbulence")
        {
            unstable = true;
        }
    }

    /// <summary>
    /// Re-asserts the flags every physics step so that an overlap started before this object
    /// enabled still counts.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (other.tag == "Speed")
        {
            speed = true;
            speedTimer = 2;
        }

        if (other.tag == "MiniStorm")
        {
            miniStorm = true;
        }

        if (other.tag == "Turbulence")
        {
            unstable = true;           
        }
    }


    //Skull a player 
    private void OnTriggerExit(Collider other)
    {
        //Remove a player
        if (other.tag == "Player")
        {
            crewMember--;
        }

        if (other.tag == "MiniStorm")
        {
            miniStorm = false;
            
        }

        if (other.tag == "Turbulence")
        {
            unstable = false;

        }
    }

    /// <summary>
    /// Same odds as the turbulence strikes, on its own timer. It acts only when called every frame
    /// by the caller.
    /// </summary>
    public void StormDamage()
    {
        stormTimer -= Time.deltaTime;
        if (stormTimer <= 0)
        {
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                if (sailLife == 0)
                {
                    shipLife--;
                }
                else
                {
                    sailLife--;
                }
            }
            else
            {
                shipLife--;
            }
            stormTimer = UnityEngine.Random.Range(1, 4);
        }
    }

    public void DeathOfShip(bool dead)
    {
        if (dead == true)
        {
            FMOD.StopSound();
            death = true;
        }
        else
        {
            // While alive, this logs at most once per second for as long as it keeps being called.
            timerWarning -= Time.deltaTime;
            if (timerWarning <= 0)
            {

                timerWarning = 1;
                Debug.Log("Warning !!");

            }
        }
    }

    /// <summary>
    /// The 0.5 second wait runs after Start has found the sound anchors. The motor loop plays only
    /// when ThrustersRepair was found.
    /// </summary>
    private IEnumerator StartSound()
    {
        yield return new WaitForSeconds(0.5f);
        if (soundTR != null)
        {
            FMOD.PlayInstance(motorInstance, soundTR.transform, rb);
        }
        FMOD.PlayInstance(frameCreakInstance, transform, rb);
        StopCoroutine("StartSound");
    }

    /// <summary>
    /// Assumes exactly two ships named ShipNumero1 and ShipNumero2; any other name looks for
    /// ShipNumero1.
    /// </summary>
    public void FindEnemy()
    {
        if(gameObject.name == "ShipNumero1")
        {
            enemyBoat = GameObject.Find("ShipNumero2");
        }
        else
        {
            enemyBoat = GameObject.Find("ShipNumero1");
        }

        if(enemyBoat == null)
        {
            Debug.LogError("Controller Boat => Find Enemy : Impossible de trouver l'ennemi!");
        }
    }

    public void NeedleFollowEnemy()
    {
        // Unity's null check also skips an enemy boat that has been destroyed.
        if (enemyBoat)
        {
            needleLogPos.transform.right = enemyBoat.transform.position - needleLogPos.transform.position;
        }
    }
}
