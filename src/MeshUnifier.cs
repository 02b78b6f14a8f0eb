using UnityEngine;

/// <summary>
/// Holds the root object of a block's mesh, used to build previews of the block.
/// </summary>
public class MeshUnifier : MonoBehaviour
{
    public GameObject meshRoot;
}
