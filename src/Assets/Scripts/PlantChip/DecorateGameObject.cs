/*
 * Holds UI rotation, position and scale offsets and a vector offset for each decoration, a shared
 * decoration count of six, and returns its own object.
 */
using UnityEngine;

public class DecorateGameObject : MonoBehaviour
{
    public Vector3 UIRotateOffect = Vector3.zero;
    public Vector3 UIPositionOffect = Vector3.zero;
    public float UIScaleOffect = 1;
    public Vector3 VectorOffect = Vector3.zero;
    public static int DecorateCount = 6;

    public GameObject GetMould()
    {
        return gameObject;
    }
}
