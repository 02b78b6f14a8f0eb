using UnityEngine;

public class Boss : MonoBehaviour
{
    [SerializeField] Enemy enemy;
    [SerializeField] int maxHealth;
    [SerializeField] public int bossNumber;
    // Start is called before the first frame update
    void Start()
    {
        // The health bar reads static fields, so only one boss can drive it at a time.
        BossHealthBar.maxHealth = maxHealth;
    }

    // Update is called once per frame
    void Update()
    {
        BossHealthBar.currentHealth = enemy.getHealth();
        // Re-shown every frame, which also fires BossHealthBar.OnEnable on the first frame only.
        BossHealthBar.instance.SetActive(true);
    }

    private void OnDestroy()
    {
        if (BossHealthBar.instance != null) {
            BossHealthBar.instance.SetActive(false);
        }

        // Runs on any destroy of this object, including scene unload, so only a boss whose health
        // ran out is beaten.
        if (enemy.getHealth() <= 0) {
            BossBeater.BeatBoss(bossNumber);
        }
    }
}
