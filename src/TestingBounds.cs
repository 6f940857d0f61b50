/*
 * Keeps a Bounds whose center is moved to this object's position at Start; its size stays as set.
 */
using UnityEngine;

public class TestingBounds : MonoBehaviour
{

    public Bounds boundingbox;

    void Start()
    {
        boundingbox.center = this.transform.position;
    }

    void Update()
    {

    }
}
