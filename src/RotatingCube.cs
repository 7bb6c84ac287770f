/*
 * While on, spins its object around the world origin about the world up axis at speed degrees per
 * second. rotCube switches the spin and the object's visibility together.
 */
using UnityEngine;

public class RotatingCube : MonoBehaviour {

    private bool rotationOn;
    public float speed = 50;


    private void Update()
    {
        if(rotationOn)transform.RotateAround(Vector3.zero, Vector3.up, speed * Time.deltaTime);
    }

    public void rotCube(bool rotate)
    {
        if (rotate)
        {
            rotationOn = true;
            gameObject.SetActive(true);
        }
        else
        {
            rotationOn = false;
            gameObject.SetActive(false);
        }
    }
}
