using UnityEngine;
using DG.Tweening;
using System.Collections;

public class MoveAnimationComponent : BaseAnimationComponent
{
	private Vector3 _initState;
	public MoveAnimationComponent():base()
	{
	}
	public override void GoStep(Hashtable table)
	{
		_initState = transform.position;
		base.GoStep (table);
	}
    public override IEnumerator IEGoStep(Hashtable table)
    {
        _initState = transform.position;
        _isAniComplete = false;
        yield return base.IEGoStep(table);
    }
	public override void Reverse(float time, Callback callback = null)
	{
		base.Reverse (time, callback);
		transform.DOBlendableMoveBy (_initState - transform.position, time).OnComplete (() => {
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
                Vector3 newPosition = new Vector3(float.Parse(pos[0]), float.Parse(pos[1]), float.Parse(pos[2]));
                float time = float.Parse((string)table["time"]);
                transform.DOBlendableMoveBy(newPosition - transform.position, time).OnComplete(() =>
                {
                    OnComplete();
                });
            }
            else
            {
                Debug.LogError("MoveAnimationComponent 参数取不到");
                OnComplete();
            }
        }
        catch (System.InvalidCastException e)
        {
            Debug.LogError("MoveAnimationComponent 转换出错 " + e);
            OnComplete();
        }
        catch (System.FormatException e)
        {
            Debug.LogError("MoveAnimationComponent 转换出错 =>" + e);
            OnComplete();
        }  
	}
}
