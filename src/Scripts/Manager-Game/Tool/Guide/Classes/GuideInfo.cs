/*
 * Describes one guide hint: its note type, optional audio, image offset, move target, rotation,
 * delay to the next hint, and a callback fired when the hint finishes.
 */
using UnityEngine;

[System.Serializable]
public class GuideInfo
{
    public EGUIDENOTETYPE stateType;
    public AudioClip AudioClip;
    public Vector2 pos = Vector2.zero; //offset位置
    public Vector2 MovetoPos = Vector2.zero;
    public Vector3 Roate = Vector3.zero;
    public float transNextGuideCD;
    public Callback<AudioClip> callBack;
}
