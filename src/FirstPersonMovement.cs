/*
 * Moves the player's CharacterController each frame from axis input and a vertical speed, handling
 * jumps, gravity, water and landing damage. While active is false, input is ignored but vertical
 * motion still applies.
 */
using UnityEngine;

public class FirstPersonMovement : MonoBehaviour
{
    public static bool active = true;
    public float speed;
    public float jumpForce;
    private CharacterController controller;
    public float Vvelocity;
    public float gravity;
    public float fallDamageThreshold;
    public bool inWater;
    /// <summary>
    /// Set on any airborne frame, so landing damage is checked once, on the first grounded frame.
    /// </summary>
    private bool inAir;

    void Start()
    {
        controller = GetComponent<CharacterController>();
        active = true;
    }

    // Update is called once per frame
    void Update()
    {
        float sideways = active ? Input.GetAxisRaw("Horizontal") * speed * Time.deltaTime : 0;
        float forward = active ? Input.GetAxisRaw("Vertical") * speed * Time.deltaTime : 0;
        controller.Move(transform.TransformDirection(sideways, Vvelocity * Time.deltaTime, forward));
        if(controller.isGrounded)
        {
            if(inAir)
            {
                // Damage equals the landing speed truncated: -23.7 with a threshold of 20 deals
                // 23.
                if(Mathf.Abs(Vvelocity) > fallDamageThreshold)
                {
                    GetComponent<Player>().Damage((int)Mathf.Abs(Vvelocity));
                }
                inAir = false;
            }
            if(Vvelocity < -1)
            {
                // Keeps a small downward push so the controller stays against the ground between
                // frames.
                Vvelocity = -1;
            }
        }
        else
        {
            inAir = true;
        }

        if (Input.GetKey("space") && controller.isGrounded && active)
            Vvelocity = jumpForce;

        // Gravity is added only while speed is above -100. In water, 30 per second is added while
        // speed is below 1, and sinking is capped at -8.
        if (Vvelocity > -100) Vvelocity += gravity * Time.deltaTime;
        if (inWater && Vvelocity < 1) Vvelocity += 30 * Time.deltaTime;
        if(inWater && Vvelocity < -8)
        {
            Vvelocity = -8;
        }
    }
}
