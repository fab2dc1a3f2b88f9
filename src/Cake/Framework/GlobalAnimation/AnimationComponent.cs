using UnityEngine;
using System.Collections;
using DG.Tweening;

public class AnimationComponent : BaseAnimationComponent
{
	public AnimationComponent():base()
	{
	}
	public override void GoStep(Hashtable table)
	{
		base.GoStep (table);
	}

    public override IEnumerator IEGoStep(Hashtable table)
    {
        yield return base.IEGoStep(table);
    }
	protected override void DoAnimation(Hashtable table)
	{
		if (table ["value"] != null && table ["name"] != null) 
		{
			if(table["callback"] != null)
			{
				_onComplete += (Callback)table["callback"];
			}
			string name = (string)table ["name"];
			string activeBool = (string)table ["value"];
			Transform trans = this.transform.Find (name);

            if (trans != null)
            {
                if(activeBool == "true")
                {
                    trans.gameObject.SetActive(true);
                }
                else
                {
                    trans.gameObject.SetActive(false);
                }
            }
            OnComplete ();
		} 
		else 
		{
			Debug.LogError ("AnimationComponent 参数取不到");
		}
	}
}
