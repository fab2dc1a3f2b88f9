using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class MotionComponent :MonoBehaviour, IMotionComponent
{
	public List<StepContanier> StepContainerLists;
	public string MotionComponentName;
	
	public MotionComponent():base()
	{
	}
	public virtual void Init()
	{
	    Reset();
    }
	public virtual void SetWorldPosition(Vector3 pos)
	{
		
	}
	//激活
	public virtual void Display()
	{
		gameObject.SetActive (true);
	}
	//隐藏
	public virtual void Hide()
	{
		gameObject.SetActive (false);
	}
    //释放
    public void OnRelease()
    {
        BaseAnimationComponent[] comps = GetComponents<BaseAnimationComponent>();
        for (int i = 0; i < comps.Length; i++)
        {
            comps[i].OnRelease();
        }
    }
	public virtual void OnClick(Vector2 clickPos)
	{
		GoAnimation ("OnClick");
	}
    public virtual void OnPress(Vector2 clickPos)
    {

    }
    public virtual void OnUp(Vector2 clickPos)
    {

    }
    //执行动画 
    public virtual  List<BaseAnimationComponent> GoAnimation(string stepkey, Callback callback = null)
	{
		if (this != null && gameObject != null) 
		{
			List<BaseAnimationComponent> result = new List<BaseAnimationComponent> ();
			for (int i = 0; i < StepContainerLists.Count; i++) 
			{
				if (StepContainerLists [i].StepKey.Equals (stepkey)) 
				{
					Hashtable hashTable = StepContainerLists [i].ToHash ();
					if (callback != null) 
					{
						hashTable ["callback"] = callback;
					}
					switch((string)hashTable ["Type"])
					{
					    case "move":
						    gameObject.AddComponent<MoveAnimationComponent> ().GoStep (hashTable);
						    break;
					    case "scale":
						    gameObject.AddComponent<ScaleAnimationComponent> ().GoStep (hashTable);
						    break;
					    case "rotate":
						    gameObject.AddComponent<RotateAnimationComponent> ().GoStep (hashTable);
						    break;
					    case "state":
						    gameObject.AddComponent<StateAnimationComponent> ().GoStep (hashTable);
						    break;
					    case "display":
						    gameObject.AddComponent<AnimationComponent> ().GoStep (hashTable);
						    break;
					    default:
						    break;
					}
				}
			}
			return result;
		}
		return null;
	}
	//重置状态
	public virtual void Reset()
	{

	}
}
