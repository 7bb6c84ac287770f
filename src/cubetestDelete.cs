/*
 * Every frame, turns each direct child of this object by its offset from sphere, using two Atan2
 * angles converted to degrees.
 */
using UnityEngine;

public class cubetestDelete : MonoBehaviour
{
    public Transform sphere;
    public Transform CenterCube;
    // Start is called before the first frame update
    void Start()
    {
        
    }


    // Update is called once per frame
    void Update()
    {
        float Dx;
        float Dy;
        float Dz;
        float angle_x;
        float angle_y;
        float angle_z;
        
        foreach (Transform child in transform)
        {
            Dx = child.position.x - sphere.position.x;
            Dy = child.position.y - sphere.position.y;
            Dz = child.position.z - sphere.position.z;
            
            // Both Atan2 results are in radians, between -π and π, measured in the x-z and y-z
            // planes.
            angle_x = Mathf.Atan2(Dz, Dx);
            angle_y = Mathf.Atan2(Dz, Dy);
            float rad_x = angle_x;
            // The two angles swap roles while being converted, and each is shifted by -90 degrees,
            // so an angle of 0 rad becomes -90.
            angle_x = angle_y * 180 / Mathf.PI - 90;
            angle_y = rad_x * 180 / Mathf.PI - 90;

            angle_z = Mathf.LerpAngle(child.transform.rotation.z, angle_x, Time.time);
            angle_x = Mathf.LerpAngle(child.transform.rotation.z, angle_y, Time.time);
            child.transform.eulerAngles = new Vector3(angle_z, angle_x , child.transform.rotation.y);
        }
    }
}
