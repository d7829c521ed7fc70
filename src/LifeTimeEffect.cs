using UnityEngine;

/// <summary>
/// Destroys its object once LifeTime seconds have passed; Arena sets 180 to 299.
/// </summary>
public class LifeTimeEffect : MonoBehaviour
{
    public float LifeTime = 20.0f;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        LifeTime -= Time.deltaTime;
        if(LifeTime <= 0)
        {
            DestroyImmediate(gameObject);
        }
    }
}
