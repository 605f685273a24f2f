/*
 * Drifts the clouds along local X and Z at per-second speeds, leaving Y unchanged.
 */
using UnityEngine;

public class LowPolyRocks_CloudsControl : MonoBehaviour {

    [Range(-10, 10)] public float cloudsMoveSpeed_x;
    [Range(-10, 10)] public float cloudsMoveSpeed_z;

	void Update () {
        gameObject.transform.Translate(cloudsMoveSpeed_x * Time.deltaTime, 0, cloudsMoveSpeed_z * Time.deltaTime);
	}
}
