/*
 * Fills each child slot of this tray with a shape. It instantiates GOBlock, builds one block per
 * entry in the shape's Blocks, spaced by Ref_Net.AfstandMellemBeholdere, then shrinks the shape
 * and slides it in from shapeOffset. DestroyShape runs when a shape leaves the tray: it either
 * refills that slot at once or, once every shape is gone, refills the whole tray by running Start
 * again. shapecounter counts the shapes in the tray and also staggers their slide-in times.
 */
using UnityEngine;
using DG.Tweening;

public class BottomContainerShapes : MonoBehaviour
{
    public GameObject GOBlock;
    public Net Ref_Net;
    public Transform block;
    GameObject pivot;
    public Vector3 shapeOffset;
    public bool SpawnEveryTime = true;

    int shapecounter = 0;
    float spacer;

    // Start is called before the first frame update
    public void Start()
    {
        // spacer must be set before any spawn, because every block position is scaled by it.
        spacer = Ref_Net.AfstandMellemBeholdere;
        
        foreach (Transform child in transform)
        {
            SpawnSingleShape(child);
        }
        
    }

    
    public void DestroyShape(GameObject shapeToDestroy)
    {
        shapecounter--;
        //Spawn Every
        if (SpawnEveryTime)
        {
            // The new shape goes into the leaving shape's current parent transform.
            SpawnSingleShape(shapeToDestroy.transform.parent);
        }

        //Spawn Random
        else if (shapecounter == 0)
            {
            Start();
            }
        Destroy(shapeToDestroy);
        
    }

    private void SpawnSingleShape(Transform shapeContainer)
    {
            var gObj = Instantiate(GOBlock, shapeContainer.position, shapeContainer.rotation);
            
            foreach (Vector2 blockz in gObj.GetComponent<BlockContainer>().shape.Blocks)
                {
                // Example: with spacer 1.1, block (1, 0), slot at (3, -4) and dragpoint (0.5,
                // 0.5), the block is placed at (4.6, -3.5).
                var position = new Vector2(blockz.x * spacer + shapeContainer.position.x + gObj.GetComponent<BlockContainer>().shape.dragpoint.x, blockz.y * spacer + shapeContainer.position.y + gObj.GetComponent<BlockContainer>().shape.dragpoint.y);
                var blockobject = Instantiate(block, position, Quaternion.identity);
                blockobject.GetComponent<MeshRenderer>().material = gObj.GetComponent<BlockContainer>().shape.mat;
                blockobject.SetParent(gObj.transform);
            }
            
            gObj.transform.SetParent(shapeContainer);
            // The blocks are already children here, so they shrink along with the shape.
            gObj.transform.localScale = gObj.transform.localScale / GameMaster.GM.BottomShapeScaleFactor;
            gObj.transform.position = shapeContainer.position + shapeOffset;
            
            // The slide takes longer as shapecounter grows: 0.3 s for the first shape in an empty
            // tray, 0.7 s for the third.
            gObj.transform.DOMove(shapeContainer.position, 0.3f + (shapecounter * 0.2f));
            shapecounter++;
    }
}
