/*
 * Exposes the hotkey display that PlayerInventory shows only on the first page.
 */
using UnityEngine;

public class InventoryDisplay : MonoBehaviour
{
    public GameObject hotkeysDisp;
}
