/*
 * For each slot under the first child, creates a shape container from GOBlock at the slot and one
 * block per offset in its shape. It then parents the container to the slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShapeSpawner : MonoBehaviour {

    public GameObject GOBlock;
    public Transform block;

    GameObject pivot;

    List<Transform> shapes = new List<Transform>();

    public void Start()
    {
        foreach (Transform child in transform.GetChild(0))
        {
            GameObject BlockContainer = Instantiate(GOBlock, child.position, child.rotation);
            foreach (Vector2 shapeBlock in BlockContainer.GetComponent<BlockContainer>().shape.Blocks)
            {
                // The Vector2 position converts to a Vector3 with z at 0. Blocks are added in the
                // order of shape.Blocks, which DropItem relies on when pairing children with
                // offsets.
                Transform block = Instantiate(this.block, new Vector2(shapeBlock.x + child.position.x, shapeBlock.y + child.position.y), Quaternion.identity);
                block.transform.SetParent(BlockContainer.transform);
            }
            BlockContainer.transform.SetParent(child);
        }
    }
}
