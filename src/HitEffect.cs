using UnityEngine;

using UnityEngine.UI;
public class HitEffect : MonoBehaviour
{

    private Image img; //self-referential
    // Start is called before the first frame update
    void Start()
    {
        img = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        // Alpha falls by 1 per second, so a 0.2 flash fades in 0.2 s. It is not clamped at zero.
        img.color = new Color(img.color.r, img.color.g, img.color.b, img.color.a - Time.deltaTime);
    }

    public void Hit()
    {
        img.color = new Color(img.color.r, img.color.g, img.color.b, 0.2f);
    }
}
