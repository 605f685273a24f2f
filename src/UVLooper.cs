/*
 * Scrolls the renderer's main texture offset by uvSpeed per second, every frame.
 */
using UnityEngine;

public class UVLooper : MonoBehaviour {

    public Vector2 uvSpeed = new Vector2(0, 0);

    public bool runInEditor;

    void Update() {
        GetComponent<Renderer>().material.mainTextureOffset += this.uvSpeed * Time.deltaTime;
    }
}
