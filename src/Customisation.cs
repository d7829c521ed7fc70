using UnityEngine;
public class Customisation : MonoBehaviour
{

    [SerializeField] Material[] matPeau;
    [SerializeField] GameObject gob;

    Singleton singleton;

    // Start is called before the first frame update
    void Start()
    {

        singleton = Singleton.GetInstance();

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Stores the index in the singleton and applies that skin material; index must be within
    /// matPeau.
    /// </summary>
    public void ChangeCustomPeau(int index) {

        singleton.numberTextureGob = index;
        gob.GetComponent<SkinnedMeshRenderer>().material = matPeau[index];

    }
}
