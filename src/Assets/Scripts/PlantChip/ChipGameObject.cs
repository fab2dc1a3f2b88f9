/*
 * Chip component that exposes its own game object as the model to copy and returns its renderer's
 * material.
 */
using UnityEngine;

public class ChipGameObject : MonoBehaviour
{
    public static string[] ChipNames = new string[] { "chip1", "chip2", "chip3", "chip4", "chip5" };

    public GameObject ChipModel()
    {
        return gameObject;
    }

    public Material MainMaterial()
    {
        var renderer = GetComponent<Renderer>();
        return renderer.material;
    }
}
