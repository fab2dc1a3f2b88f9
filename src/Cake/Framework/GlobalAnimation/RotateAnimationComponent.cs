using UnityEngine;
using DG.Tweening;
using System.Collections;
public class RotateAnimationComponent : BaseAnimationComponent
{
	private Tweener _tween;
	private Vector3 _initState;
	public RotateAnimationComponent():base()
	{
	}
	public override void GoStep(Hashtable table)
	{
		_initState = transform.eulerAngles;
		base.GoStep (table);
	}
    public override IEnumerator IEGoStep(Hashtable table)
    {
        _initState = transform.eulerAngles;
        yield return base.IEGoStep(table);
    }
	public override void Reverse(float time, Callback callback = null)
	{
		base.Reverse (time, callback);
		if (_tween != null) 
		{
			_tween.Kill ();
		}
		transform.DORotate (_initState, time, RotateMode.Fast).OnComplete (() => {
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
                string[] pos = ((string)table["value"]).Split(',');
                Vector3 vector = new Vector3(float.Parse(pos[0]), float.Parse(pos[1]), float.Parse(pos[2]));
                float time = float.Parse((string)table["time"]);
                Quaternion targetRotation = Quaternion.Euler(vector);
                _tween = transform.DORotateQuaternion(targetRotation, time).OnComplete(() =>
                {

                    OnComplete();
                });
            }
            else
            {
                Debug.LogError("RotateAnimationComponent 参数取不到");
                OnComplete();
            }
            
        }
        catch (System.InvalidCastException e)
        {
            Debug.LogError("RotateAnimationComponent 转换出错 => " + e);
            OnComplete();
        }
        catch (System.FormatException e)
        {
            Debug.LogError("RotateAnimationComponent 转换出错 => " + e);
            OnComplete();
        }
	}
}
