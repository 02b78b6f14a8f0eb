/*
 * Switches the GameObjects in g on (E) or off (D) by array index.
 */
using UnityEngine;

public class Enabler : MonoBehaviour
{
    public GameObject[] g;
    private void E(int itemNumber)
    {
        g[itemNumber].SetActive(true);
    }
    private void D(int itemNumber)
    {
        g[itemNumber].SetActive(false);
    }
}
