using System.Collections.Generic;
using UnityEngine;

public class CharacterCameObject : MonoBehaviour
{
	public string CharName;
	public Transform EatCakeCameraTra;
	public float EatCakeCameraMoveTime;
	Animator _animator;
	Dictionary<string, float> _TimeList;

	void Awake()
	{
		_animator=GetComponent<Animator>();
		if (_animator != null)
		{
			IniAnimationLength ();
		}
	}

	public float PlayAnimation(ECHARANIMATION animationStage)
	{
		_animator.Play(animationStage.ToString());

        return GetAnimationLength(animationStage);
	}

    public float GetAnimationLength(ECHARANIMATION animationStage)
    {
        float time = 0;
        if (_TimeList.TryGetValue(animationStage.ToString (), out time)) {
		} else {
			time= _animator.GetCurrentAnimatorStateInfo(0).length;
		}
        return time;
    }

	void IniAnimationLength()
	{
		_TimeList = new Dictionary<string, float> ();

		RuntimeAnimatorController ac = _animator.runtimeAnimatorController;  
		AnimationClip[] clips= ac.animationClips;  
		for(int i=0;i<clips.Length;i++)
		{
			if (!_TimeList.ContainsKey (clips [i].name)) {
				_TimeList.Add (clips [i].name, clips [i].length);
			}
		}
	}
}
