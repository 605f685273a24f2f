/*
 * Shows one texture from a list on this object's renderer. Setting index clamps it into the list's
 * range and applies the texture straight away. An empty list, a missing renderer or a null entry
 * leaves the material unchanged.
 */
using UnityEngine;


public class BhvTextureIndex : MonoBehaviour
{
    public Texture[] textures;

    [SerializeField]
    private int _index;

    public int index
    {
        get { return _index; }
        set
        {
            // Out-of-range values are clamped: with 3 textures, 5 becomes 2 and -1 becomes 0.
            value = Mathf.Clamp(value,0 , textures.Length - 1);

            _index = value;

            ChangeTexture();
        }
    }


    public void ChangeTexture()
    {
        if (textures == null || textures.Length == 0) return;

        Renderer renderer = GetComponent<Renderer>();
        if (!renderer) return;

        Texture texture = textures[_index];

        if(!texture)
            return;

        // Writes to the shared material, so every renderer using that material shows the new
        // texture.
        renderer.sharedMaterial.mainTexture = texture;
    }
}
