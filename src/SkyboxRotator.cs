using UnityEngine;

public class SkyboxRotator : MonoBehaviour
{

    public float speed;
    // Update is called once per frame
    void Update()
    {


        // Rotation grows with time since startup, so the skybox angle is never reset.
        RenderSettings.skybox.SetFloat("_Rotation", Time.time * speed);
    }
}
