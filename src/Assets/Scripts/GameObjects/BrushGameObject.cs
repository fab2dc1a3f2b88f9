/*
 * Shows the chosen jam on the brush head: ColorIndex 0, set by BrushInit, is the uncolored state,
 * and index n uses BrushTextures[n].
 */
using UnityEngine;

public class BrushGameObject : MonoBehaviour
{
    public GameObject BrushHead;
    public Texture[] BrushTextures;
    public int ColorIndex = 0;
    
    public void BrushInit()
    {
        SetBrushColorIndex(0);
    }

    public void SetBrushColorIndex(int index)
    {
        ColorIndex = index;
        var mr = BrushHead.GetComponent<MeshRenderer>();
        mr.material.SetTexture("_MainTex", BrushTextures[index]);
    }
}
