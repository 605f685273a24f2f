/*
 * Moves the camera every frame at a constant per-second speed on each of its local axes, scaled by
 * frame time.
 */
using UnityEngine;

public class LowPolyRocks_CameraControl : MonoBehaviour {

    [Range(-10, 10)] public float cameraMoveSpeed_x;
    [Range(-10, 10)] public float cameraMoveSpeed_y;
    [Range(-10, 10)] public float cameraMoveSpeed_z;

	void Update () {
        gameObject.transform.Translate(cameraMoveSpeed_x * Time.deltaTime, cameraMoveSpeed_y * Time.deltaTime, cameraMoveSpeed_z * Time.deltaTime);
	}
}
