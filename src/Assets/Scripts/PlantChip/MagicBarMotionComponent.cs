/*
 * Each click plays RightLay, then LeftLay when it ends, then ReturnRight, chained through
 * completion callbacks.
 */
using UnityEngine;

public class MagicBarMotionComponent : MotionComponent
{
    public MagicBarMotionComponent()
    {
    }

    public override void OnClick(Vector2 clickPos)
    {
        base.OnClick(clickPos);
        GoAnimation("RightLay", OnLeftLay);
    }

    void OnLeftLay()
    {
        GoAnimation("LeftLay", OnComplete);
    }

    void OnComplete()
    {
        GoAnimation("ReturnRight");
    }
}
