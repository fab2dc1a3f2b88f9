/*
 * Holds cream textures and sets the renderer material's main texture to the one at the given
 * index.
 */
using UnityEngine;

public class CreambagGameObject : MonoBehaviour
{
    public Texture[] CreamTextures;
    private int _creamIndex = 0;

    public static int CreambagCount = 4;

    public void SetCreamIndex(int index)
    {
        _creamIndex = index;
        MeshRenderer mesh = GetComponent<MeshRenderer>();
        mesh.material.SetTexture("_MainTex", CreamTextures[index]);
    }
}
