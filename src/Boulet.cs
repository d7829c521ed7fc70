/*
 * Drives a networked cannonball. Start launches it with the firing ship's velocity.
 * OnCollisionEnter plays the impact effects, and on a ship it also reports the hit over Photon. A
 * helper GameObject created in Start lets CalcForce express the contact point in the hit ship's
 * local space. Effects are detached from the ball before it goes so they keep playing, and the
 * ball removes itself after 20 seconds if nothing destroys it sooner.
 */
using UnityEngine;
using Photon.Pun;

public class Boulet : MonoBehaviour
{
    public Transform canon;
    public Vector3 directionTir = Vector3.zero;
    GameObject test;
    SoundManagerFMOD FMOD;

    [SerializeField]
    GameObject impactFX;
    [SerializeField]
    GameObject impactFXWood;
    [SerializeField]
    GameObject impactFXRock;
    [SerializeField]
    GameObject smokeTrailFX;

    float lifeTime = 20;
    bool toucher = true;
    void Start()
    {
        FMOD = SoundManagerFMOD.GetInstance();
        transform.parent = null;
        if (GetComponent<Rigidbody>())
        {
            if (directionTir != Vector3.zero)
            {
                // Pushes with a force of 3000 along directionTir when it is set, otherwise along
                // the ball's forward axis.
                GetComponent<Rigidbody>().AddForce(directionTir * 3000);
            }
            else
            {
                GetComponent<Rigidbody>().AddForce(transform.forward * 3000);
            }
        }
        // Detached so the muzzle blast stays where the shot was fired instead of following the
        // ball.
        transform.Find("FX_Canon_blast").SetParent(null);
        test = new GameObject();

        if (canon != null)
        {
            // Velocity is set now, while the AddForce above acts at the next physics step, so the
            // ball leaves with the ship's velocity plus the push. The parent of canon needs a
            // Rigidbody.
            GetComponent<Rigidbody>().velocity =  canon.parent.GetComponent<Rigidbody>().velocity;
        }      
    }

    // Update is called once per frame
    void Update()
    {
        lifeTime -= Time.deltaTime;
        if(lifeTime <= 0)
        {
            Destroy(test);
            Destroy(gameObject);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        smokeTrailFX.GetComponent<ParticleSystem>().Stop(true);
        smokeTrailFX.transform.SetParent(null);
        impactFX.SetActive(true);
        // Iterates backwards because SetParent(null) removes a child from the list and shifts the
        // later indices.
        for (int i = impactFX.transform.childCount - 1; i >= 0; i--)
        {
            impactFX.transform.GetChild(i).SetParent(null);
        }
        if (collision.transform.tag == "Ship")
        {
            // Makes the RPCs and the local push happen for the first ship contact only. GetHit is
            // buffered, so clients that join later also receive it.
            if (toucher)
            {
                collision.gameObject.GetComponent<PhotonView>().RPC("GetHit", RpcTarget.AllBuffered, collision.collider.name, gameObject.transform.position);
                collision.gameObject.GetComponent<PhotonView>().RPC("ApplyExploForce", RpcTarget.MasterClient, CalcForce(collision));
                collision.gameObject.GetComponent<Rigidbody>().AddForceAtPosition(-collision.impulse * 500, collision.GetContact(0).point);
                toucher = false;
            }
            
            FMOD.PlayCanonHit(transform);
            FMOD.hasTouched = true;
            impactFXWood.SetActive(true);
            for (int i = impactFXWood.transform.childCount - 1; i >= 0; i--)
            {
                impactFXWood.transform.GetChild(i).SetParent(null);
            }

            // Only ship hits destroy the ball; other hits leave it in play until lifeTime runs
            // out.
            PhotonNetwork.Destroy(gameObject);
           
        }
        else
        {
            impactFXRock.SetActive(true);
            for (int i = impactFXRock.transform.childCount - 1; i >= 0; i--)
            {
                impactFXRock.transform.GetChild(i).SetParent(null);
            }
        }
    }

    Vector3Int CalcForce(Collision collision)
    {
        int x = -1;
        int y = -1;
        int z = -1;

        // Create a child at collision contact
        test.transform.position = collision.GetContact(0).point;
        // Parenting to the hit transform makes localPosition the contact point in the ship's local
        // space, the same space as centerOfMass.
        test.transform.SetParent(collision.transform);
        // Compute direction AND Force of the collision on the rigid body gravity center
        Vector3 direction = test.transform.localPosition - collision.gameObject.GetComponent<Rigidbody>().centerOfMass;
        Destroy(test);
        // Each axis becomes +1 if the offset is positive and -1 otherwise, zero included; for
        // example (0.5, 0, -2) gives (1, -1, -1).
        if (direction.x > 0)
        {
            x = 1;
        }
        if (direction.y > 0)
        {
            y = 1;
        }
        if (direction.z > 0)
        {
            z = 1;
        }
        return new Vector3Int(x, y, z);
    }
}
