/*
 * Spins the sun about its local X and Y axes at per-second rates.
 */
using UnityEngine;

public class LowPolyRocks_SunControl : MonoBehaviour {

    [Range(-10, 10)] public float sunRotationSpeed_x;
    [Range(-10, 10)] public float sunRotationSpeed_y;

	void Update () {
        gameObject.transform.Rotate(sunRotationSpeed_x * Time.deltaTime, sunRotationSpeed_y * Time.deltaTime, 0);
	}
}
