/*
 * Holds one persistent instance plus static helpers that create or remove objects through Photon
 * by resource name, so they appear for every client in the room.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

public class ParticleManager : MonoBehaviour
{
    public static ParticleManager instance = null;
    public static List<GameObject> particlesActive = new List<GameObject>();

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public static GameObject Play(Vector3 position, string prefabName)
    {
       return PhotonNetwork.Instantiate(prefabName, position, Quaternion.identity, 0);
    }

    public static void Stop(GameObject go)
    {
        PhotonNetwork.Destroy(go);
    }

    public static void GenerateCloud(string prefabName, GameObject parent)
    {
        // Each cloud gets a random spot inside a ±500 cube and a yaw of 0 to 180 degrees.
        GameObject cloudInstance = PhotonNetwork.Instantiate(prefabName, new Vector3(Random.Range(-500f, 500f), Random.Range(-500f, 500f), Random.Range(-500f, 500f)), Quaternion.Euler(0,Random.Range(0f, 180f),0), 0);
        float random = Random.Range(0.2f, 0.5f);
        cloudInstance.transform.localScale = new Vector3(random, random, random);
        // SetParent keeps the world transform by default, so the 0.2 to 0.5 scale set above holds
        // in world space.
        cloudInstance.transform.SetParent(parent.transform);
    }
}
