using UnityEngine;

/// <summary>
/// First-person mouse look: while active, "Mouse X" turns the body about its vertical axis and
/// "Mouse Y" tilts the camera, clamped to straight up and straight down. Overlord.Pause and
/// Resume switch it through the static flag.
/// </summary>
public class MouseLook : MonoBehaviour
{
    public static bool active = true;
    public float sensitivity = 2f;
    [SerializeField] Transform body;
    [SerializeField] Transform view;
    float pitch;

    void Update()
    {
        if (!active)
        {
            return;
        }
        if (body != null)
        {
            body.Rotate(0, Input.GetAxisRaw("Mouse X") * sensitivity, 0);
        }
        if (view != null)
        {
            pitch = Mathf.Clamp(pitch - Input.GetAxisRaw("Mouse Y") * sensitivity, -90f, 90f);
            view.localRotation = Quaternion.Euler(pitch, 0, 0);
        }
    }
}
