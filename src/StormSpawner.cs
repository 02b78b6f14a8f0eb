/*
 * At night, launches the first prefab in thingies every rate seconds. Each one starts at a random
 * point at height 50 inside a worldScale square and faces a random point at height -50.
 */
using UnityEngine;

public class StormSpawner : MonoBehaviour
{

    [SerializeField] GameObject[] thingies;

    [SerializeField] float rate;

    private float delay;

    public float worldScale;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // The timer keeps running during the day, so the first night spawn can come at once if
        // rate has already passed.
        delay += Time.deltaTime;

        if (Overlord.IsNight() && delay > rate)
        {
            delay = 0f;

            Vector3 randomStart = new Vector3(Random.Range(0f, worldScale), 50, Random.Range(0f, worldScale));

            // The target area is 2 units wider on each side than the start area, so a shot can
            // slant a little past the world's edges.
            Vector3 randomDir = new Vector3(Random.Range(-2f, worldScale + 2), -50f, Random.Range(-2f, worldScale + 2));
            Instantiate(thingies[0], randomStart, Quaternion.LookRotation((randomDir - randomStart).normalized));
        }
    }
}
