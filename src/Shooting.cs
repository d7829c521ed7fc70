/*
 * While Fire1 is held, casts a ray through the centre of the camera's view at most once per
 * fireRate seconds. When the ray hits a Player-tagged object this client does not own, that
 * object's TakeDamage RPC runs with 10 on all clients, buffered for players who join later.
 */
using Photon.Pun;
using TMPro;
using UnityEngine;

public class Shooting : MonoBehaviour
{

    public Camera fpsCamera;
    public float fireRate = 0.1f;
    private float firetimer;



    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (firetimer < fireRate) { firetimer += Time.deltaTime; }
        if (Input.GetButton("Fire1") && firetimer > fireRate)
        {
            firetimer = 0;
            RaycastHit hit;
            if (Physics.Raycast(fpsCamera.ViewportPointToRay(new Vector3(.5f, .5f)), out hit))
            {
                if (hit.collider.gameObject.CompareTag("Player") && !hit.collider.gameObject.GetComponent<PhotonView>().IsMine)
                {
                    hit.collider.gameObject.GetComponent<PhotonView>().RPC("TakeDamage",RpcTarget.AllBuffered,10f);
                }
                Debug.Log(hit.collider.gameObject.name);
            }
        }
    }
}
