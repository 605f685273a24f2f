/*
 * Makes a light flicker by sampling Perlin noise over time and mapping it between the minimum and
 * maximum intensity.
 */
using UnityEngine;

public class LowPolyRocks_FireLightControl : MonoBehaviour {

	[Range(0, 8)] public float	minIntensity = 1.5f;
	[Range(0, 8)] public float	maxIntensity	= 2.5f;
	Light fireLight;
	float randomValue;

	void Start () {
		fireLight = GetComponent<Light>();
		// A random noise row for each instance keeps several fires out of step.
		randomValue = UnityEngine.Random.Range(0f, 65000f);
	}

	void Update () {
		float noise = Mathf.PerlinNoise(randomValue, Time.time);
		fireLight.intensity = Mathf.Lerp(minIntensity, maxIntensity, noise);
	}
}
