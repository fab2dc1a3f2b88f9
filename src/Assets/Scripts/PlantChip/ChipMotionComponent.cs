/// <summary>
/// Plays a break-out animation on chip objects, then runs the callback passed to Init.
/// </summary>
public class ChipMotionComponent : MotionComponent
{
    Callback _callback;
    public ChipMotionComponent()
    {
    }

    public void Init(Callback callback)
    {
        base.Init();
        _callback = callback;
    }

    public void BreakOut()
    {
        // Objects without Object in their name neither animate nor call back.
        if(transform.name.Contains("Object"))
        {
            GoAnimation("BreakOut", BreakOutBack);
        }
    }

    void BreakOutBack()
    {
        if(_callback != null)
        {
            _callback();
        }
    }
}
