using UnityEngine;
using SolviTro.Environment;

// Global Class that is applied to certain objects in the game room that rotates them as the go further 
// away from the camera in order to create a curved three dimentional effect
public class CurvedParallax : MonoBehaviour
{
    private float width 
    {
        get 
        {
            return LevelManager.Instance.curveRadius;
        }
    }
    
    public float flatZ 
    {
        get
        {
            return LevelManager.Instance.curveTop_Z;
        }
    }

    // The easier to access movment speed of the level
    private float lmSpeed 
    {
        get
        {
            return LevelManager.Instance.speed;
        }
    }

    // Speed of *this* object relative to the level speed
    public float localSpeed = 4;
    public float objWidth = 20;
    private float anglOfst = 0f;
    private float lastAngle = 0f;

    // Use this for initialization
    void Start()
    {
    }

    public void UpdateRotation()
    {
        // NextVec moves the object onto the arc when it is past flatZ, so the first call here also
        // snaps the position.
        float ang = Mathf.Acos(NextVec().z / NextVec().magnitude) * Mathf.Rad2Deg;

        if (transform.position.z < flatZ)
        {
            // Within objWidth of flatZ on the near side, the tilt blends from the last curved
            // angle back to 0. The factor 2 finishes the blend halfway across, e.g. at objWidth/2
            // the tilt is already 0.
            if (Mathf.Abs(transform.position.z - flatZ) < objWidth)
            {
                //the lerp
                transform.rotation = Quaternion.Euler(Vector3.right * Mathf.Lerp(lastAngle, 0, 2f * (Mathf.Abs(transform.position.z - flatZ) / objWidth)) + new Vector3(0, transform.rotation.eulerAngles.y, 0));
            }
            else
            {
                //the flat part
                transform.rotation = Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y, 0));
            }

        }
        else
        {
            //the curve part
            transform.rotation = Quaternion.Euler(new Vector3(ang * (transform.position.z - flatZ)/Mathf.Abs(transform.position.z - flatZ) + anglOfst + 400f/width*1.4f,0,0) + new Vector3(0, transform.rotation.eulerAngles.y, 0));
            lastAngle = transform.rotation.eulerAngles.x;
        }
    }

    /// <summary>
    /// On the curve, y is set to sqrt(r² - dz²) - r, which is 0 at the top and drops further away.
    /// The result is a secant 0.1 units long pointing away from the camera, and callers negate it
    /// to move toward the camera.
    /// </summary>
    Vector3 NextVec()
    {
        Vector3 VectorTowardNextPosition;
        if (transform.position.z <= flatZ)
        {
            VectorTowardNextPosition = Vector3.forward;
        }
        else
        {
            // Once z - flatZ is larger than width the square root goes negative and becomes NaN.
            transform.position = new Vector3(transform.position.x, Mathf.Sqrt(Mathf.Pow(width,2) - Mathf.Pow(transform.position.z - flatZ,2)) - width,transform.position.z);
            VectorTowardNextPosition = (new Vector3(0, Mathf.Sqrt(Mathf.Pow(width, 2) - Mathf.Pow(transform.position.z - flatZ, 2)) - width, transform.position.z)  -  new Vector3(0, Mathf.Sqrt(Mathf.Pow(width, 2) - Mathf.Pow(transform.position.z - flatZ - 0.1f, 2)) - width, transform.position.z - 0.1f));
        }
        return VectorTowardNextPosition;
    }

    public virtual void FixedUpdate()
    {
        float speed = lmSpeed * localSpeed;
        UpdateRotation();
        // Time.deltaTime inside FixedUpdate returns the fixed step.
        this.transform.position += Vector3.Normalize(NextVec()) * -1 * speed * Time.deltaTime;
        // Turns the object off once it is two object widths behind the origin, e.g. z < -40 when
        // objWidth is 20.
        if(transform.position.z < -2 * objWidth)
        {
            gameObject.SetActive(false);
        }
    }
}
