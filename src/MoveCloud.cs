using UnityEngine;

public class MoveCloud : MonoBehaviour
{
    /// <summary>
    /// Static, so every cloud drifts along the same horizontal direction picked by the first one to
    /// start.
    /// </summary>
    static Vector3 axis = Vector3.zero;
    [SerializeField]
    float speed;
    // Start is called before the first frame update
    void Start()
    {
        // Only the speed differs per cloud, between 0.5 and 20 units per second.
        speed = UnityEngine.Random.Range(0.5f, 20);
        if(axis == Vector3.zero)
        {
            axis = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0, UnityEngine.Random.Range(-1f, 1f));
        }     
    }

    // Update is called once per frame
    void Update()
    {
        transform.position += axis.normalized * Time.deltaTime * speed;
    }
}
