using System.Collections;
using UnityEngine;

public interface IGameStep
{
    void Init();
    IEnumerator Prepare(object customPar = null);
    void ReleaseAsset();
    void BeginStep(Cake cake);
    void QuitStep();
    void OnClick(Vector2 clickPos);
    void OnPress(Vector2 clickPos);
    void OnTouchUp(Vector2 clickPos);
    void SecondPassed();
}
