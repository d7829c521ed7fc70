using TMPro;
using UnityEngine;


using Photon.Pun;
using Photon.Realtime;
public class TakingDamage : MonoBehaviour
{
    public float health;
    [SerializeField]
    TextMeshProUGUI playerPV;

    // Start is called before the first frame update
    void Start()
    {
        // Starts at 300, so 30 hits of 10 are needed to reach zero.
        health = 300;
    }

    // Update is called once per frame
    void Update()
    {
        // The label is refreshed every frame from health.
        playerPV.text = health.ToString();
    }

    [PunRPC]
    public void TakeDamage(float damage)
    {
        health -= damage;
        Debug.Log(health);
    }
}
