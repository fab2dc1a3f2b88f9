/*
 * Displays one jam with a given texture. The length of JamTextureNames sets how many jams, jam
 * name clips and brush colors BrushCakeStep creates.
 */
using UnityEngine;

public class JamGameObject : MonoBehaviour
{
    public static string[] JamTextureNames = new string[] { "jam01",
                                                             "jam02",
                                                             "jam03",
                                                             "jam04",
                                                             "jam05",
                                                             "jam06",
                                                             "jam07",
                                                             "jam08" };

    public GameObject JamObj;
    int _jamIndex = 0;
    
    /// <summary>
    /// BrushCakeStep passes i + 1, so the stored index counts from 1.
    /// </summary>
    public void SetJamColor(int index, Texture colorTexture)
    {
        _jamIndex = index;
        MeshRenderer mr = JamObj.GetComponent<MeshRenderer>();
        mr.material.SetTexture("_MainTex", colorTexture);
    }
}
