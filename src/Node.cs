using UnityEngine;

public class Node : MonoBehaviour {

    public Transform currentContents;
    public int nodeType=-1; //-1 and 0 are empty, 1 is normal, 3 is stone.
    public int nodeTypeCrnt = -1; //copy of original.
    public int nodeHits = 1; // nr of hits to destroy block, 3 for stones.

}
