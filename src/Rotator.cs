using UnityEngine;

public class Rotator : MonoBehaviour
{
    public Vector3 rot;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // rot is in degrees per second, so the spin does not depend on frame rate.
        transform.Rotate(rot*Time.deltaTime);
    }
}
