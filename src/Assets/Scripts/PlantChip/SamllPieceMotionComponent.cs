/*
 * Each click starts HideEffect and then DisplayEffect, one right after the other.
 */
using UnityEngine;

public class SmallPieceMotionComponent : MotionComponent
{
	public SmallPieceMotionComponent ()
	{
	}

    public override void OnClick(Vector2 clickPos)
    {
        base.OnClick(clickPos);
        GoAnimation("HideEffect");
        GoAnimation("DisplayEffect");
    }
}
