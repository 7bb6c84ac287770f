/*
 * Each time the object is enabled, shape is replaced by what shape.SpawnShape() returns.
 */
using UnityEngine;

public class BlockContainer : MonoBehaviour
{
    public GameObject block;
    public Shape shape;



    private void OnEnable()
    {
        shape = shape.SpawnShape();
    }

}
