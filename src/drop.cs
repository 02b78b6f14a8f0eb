using UnityEngine;

public class drop : MonoBehaviour
{
    CharacterController c;
    [SerializeField] float speed;
    void Start()
    {
        c = GetComponent<CharacterController>();
    }

    // Update is called once per frame
    void Update()
    {
        c.Move(Vector3.up * -speed * Time.deltaTime);
    }
}
