using UnityEngine;

public class BhvRotateAround : MonoBehaviour
{
    public Transform pivot;

    public Vector3 rotateAxis = new Vector3(0,0,0);

    public float speed;

    // Use this for initialization
    void Start()
    {



    }

    // Update is called once per frame
    void Update()
    {
        // A zero axis gives no defined rotation, so rotateAxis must be set; speed is degrees per
        // second.
        transform.RotateAround(pivot.position, rotateAxis, speed * Time.deltaTime);
    }
}
