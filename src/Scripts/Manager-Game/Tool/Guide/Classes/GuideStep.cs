/*
 * Groups the guide hints for one game step and clears their audio and callbacks on release.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GuideStep
{
    public EGAMESTEP eGameStep;
    public List<GuideInfo> guideInfos;


    public GuideInfo GetGuideInfo(int index)
    {
        // Returns null for a negative or too-large index, so callers check for null instead of
        // catching range errors.
        if (index >= 0 && guideInfos.Count > index)
        {
            return guideInfos[index];
        }
        return null;
    }

    public void ReleaseAudio()
    {
        for (int i = 0; i < guideInfos.Count; i++)
        {
            if (guideInfos[i] != null)
            {
                // Only the references are cleared. The list keeps its length, so indices stay
                // valid.
                guideInfos[i].AudioClip = null;
            }
        }
    }

    public void ReleaseCallBack()
    {
        for (int i = 0; i < guideInfos.Count; i++)
        {
            if (guideInfos[i] != null)
            {
                guideInfos[i].callBack = null;
            }
        }
    }
}
