using UnityEngine;
using System.Collections;

public class StateAnimationComponent : BaseAnimationComponent
{
	private int _initStageNameHash = -1;
	public StateAnimationComponent():base()
	{
	}
	public override void GoStep(Hashtable table)
	{
		base.GoStep (table);
	}

    public override IEnumerator IEGoStep(Hashtable table)
    {
        yield return base.IEGoStep(table);
        Animator animator = GetComponent<Animator>();
		DoAnimation (table);
		while (!_isAniComplete) 
		{
			if(animator.GetCurrentAnimatorStateInfo(0).IsName((string)table["name"]))
			{
				yield return new WaitForFixedUpdate();
			} 
			else
			{
				_isAniComplete = true;
			}
		}
    }

	public override void Reverse(float time, Callback callback = null)
	{
		base.Reverse (time, callback);
		if (_initStageNameHash > 0) 
		{
			Animator animation = GetComponent<Animator>();
			if (animation == null)
			{
				Debug.LogError ("StateGameSceneObjAnimation  Animator 组件获取不到");
			}
			else
			{
				animation.Play(_initStageNameHash);
			}
		}
		OnReturnComplete ();
	}
	protected override void DoAnimation(Hashtable table)
	{
		try
		{
			if(table["callback"] != null)
			{
				_onComplete += (Callback)table["callback"];
			}
			Animator animation = GetComponent<Animator>();
			if (animation == null)
			{
				Debug.LogError ("StateGameSceneObjAnimation  Animator 组件获取不到");
			}
			if (table ["name"] != null ) 
			{
				_initStageNameHash = animation.GetCurrentAnimatorStateInfo (0).fullPathHash;
				string nextStageName = (string)table ["name"];
				animation.Play (nextStageName);
			} 
			else
			{
				Debug.LogError("StateGameSceneObjAnimation 参数取不到");
			}
		}
		catch (System.InvalidCastException e) 
		{
			Debug.LogError("StateGameSceneObjAnimation 转换出错 => "+e);
		}
		catch (System.FormatException e) 
		{
			Debug.LogError("StateGameSceneObjAnimation 转换出错 => "+e);
		}
		OnComplete ();
	}
}
