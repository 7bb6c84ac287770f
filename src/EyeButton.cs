/*
 * While the left mouse button is held, casts a 3D physics ray from the main camera through the
 * cursor each frame and prints the name of a hit object called EyeButton.
 */
using UnityEngine;

public class EyeButton : MonoBehaviour
{
    public Collider2D selfCol;
    RaycastHit hit;
    bool wasdragged;
    Ray ray;

    // Start is called before the first frame update
    void Start()
    {
        selfCol = gameObject.GetComponent<Collider2D>();
    }

    // Update is called once per frame
    void Update()
    {
        ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Input.GetMouseButton(0))
        {
            if (Physics.Raycast(ray, out hit))
            {
                // The match is by object name, so any object named EyeButton qualifies.
                if (hit.transform.name == "EyeButton")
                {
                    print(hit.transform.name);
                }
            }
        }

    }
}
