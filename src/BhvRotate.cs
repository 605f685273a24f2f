/*
 * Spins the object continuously by angle, in Euler degrees per second on each axis.
 */
using UnityEngine;


[AddComponentMenu("Behavior/Rotate")]
public class BhvRotate : MonoBehaviour {

    public Vector3 angle;

	void Update () {
	
        transform.Rotate(angle * Time.deltaTime);
    }
}
