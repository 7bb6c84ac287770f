/*
 * Lets the player drag shapes with the mouse. On press, a raycast picks an object tagged shape or
 * a child of one, enlarges it by GameMaster.GM.BottomShapeScaleFactor and records its position and
 * scale. While the button is held, the shape follows the cursor, raised by OffsetScreenPercentage
 * of the screen height. On release, its position is rounded to grid cells and passed to
 * LinkToBeholder.DropItem. A refused drop restores the old position and scale.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class DragAndDrop : MonoBehaviour
{
    public int OffsetScreenPercentage;
    
    private bool _mouseState;
    public Net LinkToBeholder;
    private GameObject target; //target is the block we are dragging
    public Vector3 screenSpace;
    public Vector3 offset;
    public Vector2 BlockOffset;
    private Vector3 OrigPosition;
    private Vector3 OrigSize;
    private Vector3 curPosition;
    private float gridFactor;
    public bool DragActive;

    // Start is called before the first frame update
    void Start()
    {
        // gridFactor is the spacing used to turn world positions into grid indices on release.
        gridFactor = LinkToBeholder.AfstandMellemBeholdere;
        DragActive = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            target = GetClickedObject(out hit);
            if (target != null && DragActive)
            {
                OrigPosition = target.transform.position;
                OrigSize = target.transform.localScale;

                
                // The shape is scaled up only when no drag is already in progress, so the factor
                // is applied once per drag.
                if (!_mouseState)
                {
                    target.transform.localScale = target.transform.localScale * GameMaster.GM.BottomShapeScaleFactor;
                }

                
                _mouseState = true;
                screenSpace = Camera.main.WorldToScreenPoint(target.transform.position);
                // offset keeps the grab point under the cursor, so the shape does not jump to
                // centre on the pointer.
                offset = target.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z));
                BlockOffset = target.GetComponent<BlockContainer>().shape.dragpoint;

            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            _mouseState = false;
           if (target != null && DragActive)
            {

                

                // Example: with gridFactor 1, curPosition (2.4, 3.6) and BlockOffset (0.5, 0.5),
                // x_snap is round(2.9) = 3 and y_snap is round(3.1) = 3, since Y is also shifted
                // down one cell.
                int x_snap = Mathf.RoundToInt(curPosition.x / gridFactor + BlockOffset.x);
                int y_snap = Mathf.RoundToInt(curPosition.y / gridFactor - 1 + BlockOffset.y);
                bool success = LinkToBeholder.DropItem(target, x_snap, y_snap);

                if (success)
                {
                    GameMaster.GM.PlaySingle(2);        // Blop
                    return;
                }
                else {
                    // Restoring OrigSize undoes the enlargement made on press, so the shape
                    // returns to the tray at tray scale.
                    target.transform.position = OrigPosition;
                    target.transform.localScale = OrigSize;
                    GameMaster.GM.PlaySingle(0);        // Wrong
                    return;
                }



            }

        }



        if (_mouseState)
        {
            // Example: OffsetScreenPercentage 10 on a 1920-pixel-high screen lifts the shape 192
            // pixels above the cursor; integer division drops any fraction.
            Vector3 curScreenSpace = new Vector3(Input.mousePosition.x, Input.mousePosition.y + OffsetScreenPercentage * Screen.height/100, screenSpace.z);
            curPosition = Camera.main.ScreenToWorldPoint(curScreenSpace) + offset;
            target.transform.position = curPosition;
        }

    }



    GameObject GetClickedObject(out RaycastHit hit)
    {
        GameObject target = null;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        // Returns null when nothing is hit, when DragActive is false, or when neither the hit
        // object nor its parent is tagged shape.
        if (Physics.Raycast(ray.origin, ray.direction * 10, out hit) && DragActive)
        {
            if (hit.collider.gameObject.tag == "shape")
            {
                target = hit.collider.gameObject;
            }
            else if (hit.collider.gameObject.transform.parent != null && hit.collider.gameObject.transform.parent.gameObject.tag == "shape")
            {
                // Clicking one block selects its parent shape, so the whole shape moves.
                target = hit.collider.gameObject.transform.parent.gameObject;
            }

        }
        return target;
    }



}
