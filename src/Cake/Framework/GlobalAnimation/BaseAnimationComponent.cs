using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ParamContanier
{
	public string key;
	public string value;
}
[System.Serializable]
public class StepContanier 
{
	public string StepKey;
	public string AnimationType;
	public List<ParamContanier> ParamContanierList;

	public Hashtable ToHash()
	{
		Hashtable hashTable = new Hashtable ();
		for (int i = 0; i < ParamContanierList.Count; i++) 
		{
			ParamContanier container = ParamContanierList [i];
			hashTable.Add (container.key, container.value);
		}
		hashTable.Add ("Type", AnimationType);
		hashTable.Add ("StepKey", StepKey);
		return hashTable;
	}
}
public abstract class  BaseAnimationComponent : MonoBehaviour
{
	protected Callback _onComplete;
	protected Callback _returnComplete;
	protected bool _isAniComplete = false;
	protected abstract void DoAnimation (Hashtable table);
    protected BaseAnimationComponent()
    {
    }
    void OnDestroy()
    {
		_onComplete = null;
		_returnComplete = null;
		StopAllCoroutines ();
		CancelInvoke ();
    }
	public virtual void GoStep(Hashtable table)
	{
		if (table != null)
		{
			if(table.ContainsKey ("delay"))
			{
				StartCoroutine (IEGoStep(table));
			}
			else
			{
				DoAnimation (table);
			}
		}
		else
		{
			Debug.Log ("BaseAnimationComponent Hashtable should not be null!");
		    Recycle ();
		}
	}

    public virtual IEnumerator IEGoStep(Hashtable table)
	{
		if (table != null) 
		{
			if(table.ContainsKey ("delay"))
			{
				float time = float.Parse((string)table ["delay"]);
				yield return new WaitForSeconds (time);
			}
			_isAniComplete = false;
			DoAnimation (table);
			while (!_isAniComplete) 
			{
				yield return new WaitForFixedUpdate();
			}
		} 
		else 
		{
			Debug.Log ("BaseAnimationComponent Hashtable should not be null!");
		    Recycle ();
		}
		yield return null;
	}

	public void OnRelease()
	{
		_onComplete = null;
		_returnComplete = null;
	}
	//动画播放完成
	protected virtual void OnComplete()
	{
		_isAniComplete = true;
		if (_onComplete != null)
        {
			_onComplete ();
			_onComplete = null;
		}
		Invoke ("Recycle", 1.0f);
	}
	//根据逆向动画修改初始值
	public virtual void Reverse(float time, Callback callback = null)
	{
		_returnComplete = callback;
	}
	//回收
	protected void Recycle()
	{
		Destroy (this);
	}
	//动画还原完成
	protected void OnReturnComplete()
	{
        if (_returnComplete != null)
		{
			_returnComplete ();
			_returnComplete = null;
		}
		Invoke ("Recycle", 1.0f);
	}
}
