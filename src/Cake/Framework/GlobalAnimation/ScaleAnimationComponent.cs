using UnityEngine;
using System.Collections;
using DG.Tweening;
public class ScaleAnimationComponent : BaseAnimationComponent
{
    private Vector3 _initState;
	public ScaleAnimationComponent():base()
	{
	}
	public override void GoStep(Hashtable table)
	{
	    _initState = transform.localScale;
        base.GoStep(table);
	}
    public override IEnumerator IEGoStep(Hashtable table)
    {
        _initState = transform.localScale;
        yield return base.IEGoStep(table);
    }
    public override void Reverse(float time, Callback callback = null)
    {
        base.Reverse(time, callback);
        transform.DOScale(_initState, time).OnComplete(() =>
        {
            OnReturnComplete();
        });
    }
    protected override void DoAnimation(Hashtable table)
    {
        try
        {
            if (table["callback"] != null)
            {
                _onComplete += (Callback)table["callback"];
            }
            if (table["value"] != null && table["time"] != null)
            {
                string[] scale = ((string)table["value"]).Split(',');
                Vector3 vector = new Vector3(float.Parse(scale[0]), float.Parse(scale[1]), float.Parse(scale[2]));
                float time = float.Parse((string)table["time"]);
                transform.DOScale(vector, time).OnComplete(() =>
                {
                    OnComplete();
                });
            }
            else
            {
                Debug.LogError("ScaleAnimationComponent 参数取不到");
                OnComplete();
            }
        }
        catch (System.InvalidCastException e)
        {
            Debug.LogError("ScaleAnimationComponent 转换出错 => " + e);
            OnComplete();
        }
        catch (System.FormatException e)
        {
            Debug.LogError("ScaleAnimationComponent 转换出错 => " + e);
            OnComplete();
        }
    }
}
