/*
 * Holds scene-wide prefabs, spawn points and shared data types, reached through a static
 * GetInstance that returns the first instance to run Awake. The Canon and PlayerInformation
 * structs are plain value records that other scripts fill and store.
 */
using Photon.Pun;
using UnityEngine;

public class InformationData : MonoBehaviour
{
    #region Singleton
    private static InformationData instance;

    #endregion

    public enum TypeCanon
    {
        poulet,
        normal,
        laser
    }


    [SerializeField]
    public GameObject playerPrefab;
    [SerializeField]
    public GameObject boat1Prefab;
    [SerializeField]
    public GameObject boat2Prefab;

    [SerializeField]
    public GameObject cannonBallPrefab;
    [SerializeField]
    public Vector3 randomPoint1 = new Vector3(0, 0, 0);
    [SerializeField]
    public Vector3 randomPoint2 = new Vector3(-1, -2, -25);

    public Transform[] spawnPointsShipA;
    public Transform[] spawnPointsShipB;
    public GameObject canvasDeath;
    public static int NUMBER_MUNITION = 6;
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // A later duplicate destroys only this component, not its GameObject.
            Destroy(this);
        }

    }

    /// <summary>
    /// Returns null until some instance has run Awake.
    /// </summary>
    public static InformationData GetInstance()
    {
        return instance;
    }

    public void CopyInformationCanon(Canon canon)
    {
        
    }

   public struct PlayerInformation
    {
        public int idNetwork;

        public int texturePeauGob;
    }

    /// <summary>
    /// A struct, so lists hold copies of it; changing an entry means writing the modified copy back
    /// into the list.
    /// </summary>
    public struct Canon {

        public GameObject canon;
        public GameObject player;

        public int munition;

        public int munitionMax;

        public float timerRestart;
        public float time;

        public bool isReloading;

        public float moveY, moveX;

        public TypeCanon type;

        public Transform pivotCanon;
        public Transform pivotSocle;

    }

    private void Update()
    {
        
    }
}
