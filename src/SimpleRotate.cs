/*
 * Spins the object about its local Z axis at rotateSpeed degrees per second while isWorking is
 * true.
 */
using UnityEngine;

public class SimpleRotate : MonoBehaviour
{
    public float rotateSpeed = 30f;

    public bool isWorking = true;
    // Update is called once per frame
    void Update()
    {
        if (isWorking)
        {
            transform.Rotate(new Vector3(0, 0, rotateSpeed * Time.deltaTime), Space.Self);
        }   
    }
}
