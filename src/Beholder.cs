/*
 * Holds one public isEmpty flag, which starts true; Start and Update do nothing.
 */
using UnityEngine;

public class Beholder : MonoBehaviour
{
    public bool isEmpty = true;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
