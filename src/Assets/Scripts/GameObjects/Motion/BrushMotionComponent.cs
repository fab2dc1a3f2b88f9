/*
 * Brush animation played on click: moves to the cake and dabs twice, then plays an end move. It
 * broadcasts ChangeColor and ClickColorEnd, which BrushCakeStep uses to recolor the cake and
 * unlock clicks.
 */
using UnityEngine;
using UnityFramework;

public class BrushMotionComponent : MotionComponent
{
    int _brushCount = 0;    
    bool _isPlaying = false;

    public override void OnClick(Vector2 clickPos)
    {
        base.OnClick(clickPos);
        // Repeat clicks are ignored until RemoveBrushEnd clears _isPlaying.
        if (!_isPlaying)
        {
            _isPlaying = true;
            GoAnimation("MoveToCake", MoveEnd);
        }
    }

    void MoveEnd()
    {
        RemoveMoveAni();
        GoAnimation("BrushDown", UpEnd);
    }

    void UpEnd()
    {
        _brushCount++;
        // After the first dab, the reverse leads back to MoveEnd for a second dab. After the
        // second, the count resets to 0 and the reverse leads to BrushEnd.
        if (_brushCount == 2)
        {
            GetComponent<MoveAnimationComponent>().Reverse(0.4f, BrushEnd);
            _brushCount = 0;
        }
        else
            GetComponent<MoveAnimationComponent>().Reverse(0.4f, MoveEnd);
    }

    void BrushEnd()
    {
        BroadcastManager.Broadcast((ushort)EBroadCastType.BrushCrem_ChangeColor);
        RemoveMoveAni();
        GoAnimation("EndBrush", RemoveBrushEnd);
    }

    void RemoveBrushEnd()
    {
        RemoveMoveAni();
        BroadcastManager.Broadcast((ushort)EBroadCastType.BrushCrem_ClickColorEnd);
        _isPlaying = false;
    }

    void RemoveMoveAni()
    {
        // Destroys every MoveAnimationComponent on this object before the next animation.
        var moveAni = GetComponents<MoveAnimationComponent>();
        for (int i = 0; i < moveAni.Length; ++i)
            Destroy(moveAni[i]);
    }
}
