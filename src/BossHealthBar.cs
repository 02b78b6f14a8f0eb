/*
 * Sizes a UI bar from static health values that Boss writes each frame, and shows or hides a
 * linked object along with itself.
 */
using UnityEngine;

public class BossHealthBar : MonoBehaviour
{
    public static float maxHealth;
    public static float currentHealth;
    public static GameObject instance;
    [SerializeField] GameObject linked;

    RectTransform rectTransform;

    private void Awake()
    {
        instance = gameObject;
        // The bar starts hidden; Boss activates it through the static instance.
        gameObject.SetActive(false);
        rectTransform = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        // Zero means no boss has set a maximum yet, and skipping also avoids dividing by zero.
        if (maxHealth == 0) {
            return;
        }
        // Full health gives width 1000; for example 25 of 100 gives 250.
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1000 * currentHealth / maxHealth);
    }

    private void OnEnable()
    {
        linked.SetActive(true);
    }

    private void OnDisable()
    {
        linked.SetActive(false);
    }
}
