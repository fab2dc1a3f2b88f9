// Stand-in for DOTween's Ease: linear, else DOTween's default OutQuad.
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutQuad
    }
}
