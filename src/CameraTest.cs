/*
 * Each frame, moves onto target's x and y, keeping its own z.
 */
using UnityEngine;

public class CameraTest : MonoBehaviour
{
    public GameObject target;

    void Update()
    {
        transform.position = new Vector3(target.transform.position.x, target.transform.position.y, transform.position.z);
    }
}
