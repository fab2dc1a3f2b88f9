using UnityEngine;

public interface IMotionComponent
{
    void Init();
    void Display();
    void Hide();
    void OnRelease();
    void OnClick(Vector2 clickPos);
    void OnPress(Vector2 clickPos);
    void OnUp(Vector2 clickPos);
}
