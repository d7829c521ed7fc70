/*
 * Runs the play area: each frame it checks every ship found at start against a height limit,
 * damages ships that have left the arena's trigger volume, and on a random timer spawns speed or
 * turbulence hazards. OnTriggerExit and OnTriggerEnter keep the out-of-bounds list and one shared
 * storm sound in step: the sound starts when a ship leaves and stops once the list is empty.
 * Clouds come from two coroutines. One fills the sky at start and ends. The other is started on
 * the first Update and adds one cloud every two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Arena : MonoBehaviour
{
    /// <summary>
    /// Filled once in Start from the "Ship" tag, so ships tagged later are never height-checked.
    /// </summary>
    GameObject[] shipsInGame;
    /// <summary>
    /// Ships currently outside the arena trigger; each appears at most once because of the Contains
    /// check in OnTriggerExit.
    /// </summary>
    List<GameObject> shipsOutBound;

    [SerializeField]
    GameObject prefabMiniStorm;

    /// <summary>
    /// At or below this height DeathOfShip(true) is called; within 100 units above it (up to 30
    /// with the default) DeathOfShip(false) is called.
    /// </summary>
    [SerializeField]
    float deathTransform = -70f;
    [SerializeField]
    GameObject prefabTurbulence;
    [SerializeField]
    GameObject prefabSpeed;

    [SerializeField]
    GameObject clouds;
    [SerializeField]
    private List<GameObject> Clouds;
    private bool startCloud = true;

    SoundManagerFMOD FMOD;
    /// <summary>
    /// Handle for the storm event, created once in Start and shared by every out-of-bounds ship.
    /// </summary>
    int outArenaInstance;


    /// <summary>
    /// Seconds until the next hazard; the first one comes after 10 s.
    /// </summary>
    private float spawnTimer = 10.0f;
    // Start is called before the first frame update
    void Start()
    {
        FMOD = SoundManagerFMOD.GetInstance();
        outArenaInstance = FMOD.InitInstance("event:/Ambiant/Storm");
        shipsInGame = GameObject.FindGameObjectsWithTag("Ship");
        shipsOutBound = new List<GameObject>();

        StartCoroutine("GenerateCloud", true);
    }

    // Update is called once per frame
    void Update()
    {
        if (startCloud)
        {
            // Runs from the first frame onward, alongside the prewarm coroutine started in Start.
            StartCoroutine("GenerateCloud", false);
            startCloud = false;
        }
        // Death Transform
        for (int i = 0; i < shipsInGame.Length; i++)
        {
            if (shipsInGame[i].transform.position.y <= deathTransform)
            {
                shipsInGame[i].GetComponent<ControllerBoat>().DeathOfShip(true);
            }
            else if (shipsInGame[i].transform.position.y <= (deathTransform+100))
            {
                shipsInGame[i].GetComponent<ControllerBoat>().DeathOfShip(false);
            }
        }

        // Damage de la tempête
        foreach (GameObject ship in shipsOutBound.ToArray())
        {
            ship.GetComponent<ControllerBoat>().StormDamage();
        }

        spawnTimer -= Time.deltaTime;
        if(spawnTimer <= 0.0f)
        {
            // The next delay is 10 to 60 seconds. The int overload of Random.Range excludes its
            // maximum, so effect is 0 or 1, an even split.
            spawnTimer = Random.Range(10.0f, 60.0f);
            int effect = Random.Range(0, 2);
            if (effect == 0)
            {
                AddEffect(prefabSpeed);
            }
            else
            {
                AddEffect(prefabTurbulence);
            }
        }
    }

    void AddEffect(GameObject prefab)
    {
        // Spawns within ±500 on x and z and ±100 on y, under the object named "Hazard", which must
        // exist.
        Vector3 position = new Vector3(UnityEngine.Random.Range(-500f, 500f), UnityEngine.Random.Range(-100f, 100f), UnityEngine.Random.Range(-500f, 500f));
        GameObject turbulenceEffect = Instantiate(prefab, position, Quaternion.identity, GameObject.Find("Hazard").transform);
        turbulenceEffect.AddComponent<LifeTimeEffect>();
        // The hazard lives 180 to 299 seconds, since the int range excludes 300.
        turbulenceEffect.GetComponent<LifeTimeEffect>().LifeTime = UnityEngine.Random.Range(180, 300);
        // Two values out of five pass, so about 40% of hazards also move. Case 0 leaves pattern at
        // the enum's default, CIRCLE, so CIRCLE is picked twice as often as each other path.
        if (UnityEngine.Random.Range(0, 5) < 2)
        {
            int rdnValue = UnityEngine.Random.Range(0, 5);
            turbulenceEffect.AddComponent<Pattern>();
            switch (rdnValue)
            {
                case 0:
                    break;
                case 1:
                    turbulenceEffect.GetComponent<Pattern>().pattern = Pattern.Pat.CIRCLE;
                    break;
                case 2:
                    turbulenceEffect.GetComponent<Pattern>().pattern = Pattern.Pat.SIN;
                    break;
                case 3:
                    turbulenceEffect.GetComponent<Pattern>().pattern = Pattern.Pat.LINE;
                    break;
                default:
                    turbulenceEffect.GetComponent<Pattern>().pattern = Pattern.Pat.SPIRAL;
                    break;
            }
        }
    }

    // Arena limite
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Ship")
        {
            // Stops a ship with several colliders, or a repeated exit, from being added or
            // starting the sound twice.
            if (!shipsOutBound.Contains(other.gameObject))
            {
                shipsOutBound.Add(other.gameObject);
                other.gameObject.GetComponent<ControllerBoat>().unstable = true;
                FMOD.PlayInstance(outArenaInstance, other.gameObject.transform, other.gameObject.GetComponent<Rigidbody>(), true);
            }   
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Ship")
        {
            if (shipsOutBound.Contains(other.gameObject))
            {
                shipsOutBound.Remove(other.gameObject);
                other.gameObject.GetComponent<ControllerBoat>().unstable = false;
                // The storm sound stops only when the last out-of-bounds ship is back inside.
                if (shipsOutBound.Count == 0)
                {
                    FMOD.StopOneSound(outArenaInstance);
                }
            }
        }
    }

    IEnumerator GenerateCloud(bool prewarm)
    {
        int random = 0;
        if (prewarm == true)
        {
            // Prewarm places 5 to 9 clouds, one per frame, then the coroutine ends.
            int nbNuage = Random.Range(5, 10);
            for (int i = 0; i < nbNuage; i++)
            {
                do
                {
                    // The int Range gives 1 to 6; rerolling on 4 leaves 1, 2, 3, 5 or 6 for the
                    // prefab name suffix.
                    random = UnityEngine.Random.Range(1, 7);
                }
                while (random == 4);
                ParticleManager.GenerateCloud("FX_Cloud0" + random, clouds);
                yield return null;
            }
        }
        else
        {
            while (true)
            {
                do
                {
                    random = UnityEngine.Random.Range(1, 7);
                }
                while (random == 4);
                ParticleManager.GenerateCloud("FX_Cloud0" + random, clouds);
                yield return new WaitForSeconds(2);
            }
        }
    }
}
