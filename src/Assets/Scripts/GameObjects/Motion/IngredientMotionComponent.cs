using UnityEngine;

/// <summary>
/// 食材：每点一次播放一段动画，最后一段把食材倒进碗里
/// </summary>
public class IngredientMotionComponent : MotionComponent
{
    private static readonly string[] _tapStepKeys = { "OnClick", "MoveToBowl", "Pour" };

    private Callback<string> _pouredCallback;
    private Callback<string, int> _animaFinishCallback;
    private int _clickTimes;
    private bool _animaing;

    public void Init(Callback<string> pouredCallback)
    {
        base.Init();
        _pouredCallback = pouredCallback;
    }

    public void SetAnimaFinishCallback(Callback<string, int> callback)
    {
        _animaFinishCallback = callback;
    }

    public override void Reset()
    {
        _clickTimes = 0;
        _animaing = false;
    }

    public override void OnClick(Vector2 clickPos)
    {
        if (_animaing || _clickTimes >= _tapStepKeys.Length)
        {
            return;
        }
        _animaing = true;
        GoAnimation(_tapStepKeys[_clickTimes], AnimaFinish);
    }

    private void AnimaFinish()
    {
        _animaing = false;
        int clickTimes = _clickTimes;
        _clickTimes++;
        if (_animaFinishCallback != null)
        {
            _animaFinishCallback(name, clickTimes);
        }
        if (_clickTimes >= _tapStepKeys.Length)
        {
            Hide();
            if (_pouredCallback != null)
            {
                _pouredCallback(name);
            }
        }
    }
}
