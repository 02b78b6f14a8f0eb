/*
 * Shows the picked-up stack's preview sprite beside the mouse pointer while
 * PlayerInventory.clickedItemIndex holds a selection, and hides it at -1.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryCursor : MonoBehaviour
{
    public Image image;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        int ind = PlayerInventory.clickedItemIndex;
        if (ind == -1)
        {
            image.enabled = false;
        }
        else
        {
            image.sprite = PlayerInventory.instance.GetBlockPreview(PlayerInventory.instance.GetItem(ind));
            image.enabled = true;
        }
        

        transform.position = Input.mousePosition + new Vector3(25, 25, 25);
    }
}
