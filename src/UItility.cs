/*
 * Turns a given GameObject on, off, or flips its active state.
 */
using UnityEngine;
using UnityEngine.UI;

public class UItility : MonoBehaviour
{
    public void Toggle(GameObject obj)
    {
        obj.SetActive(!obj.activeSelf);
    }
    public void TurnOn(GameObject obj)
    {
        obj.SetActive(true);
    }
    public void TurnOFf(GameObject obj)
    {
        obj.SetActive(false);
    }
    
}
