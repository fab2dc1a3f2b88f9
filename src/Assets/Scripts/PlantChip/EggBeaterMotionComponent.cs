/*
 * Lets the player drag a beater around a bowl. A click records how far the pointer sits from the
 * object in world space. Each press sets a target that must lie inside the bowl and at a fixed
 * height, and Update eases the object toward it. A release within one second of the click plays a
 * short sideways nudge that reverses and then removes itself. Start and stop of movement are
 * broadcast to listeners.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityFramework;

public class EggBeaterMotionComponent : MotionComponent
{
    public Vector3 BowlPos;
    private float _currentTime = 0;
    private float _minValueY = 3.5f;

    private Transform _trans = null;
    
    private Vector3 _vec3TargetScreenSpace;
    private Vector3 _vec3MouseScreenSpace;
    private Vector3 _offsetPos;
    private Vector3 _destinationPos;
    

    public override void Display()
    {
        base.Display();
        _trans = transform;
        
        
    }

    public override void OnClick(Vector2 clickPos)
    {
        base.OnClick(clickPos);
        _currentTime = Time.realtimeSinceStartup;
        var mainCamera = GameManager.Instance.MainCamera;
        
        // The object's screen depth is kept so later presses map the pointer onto the same depth
        // plane, and the stored offset stops the object jumping to the pointer.
        _vec3TargetScreenSpace = mainCamera.WorldToScreenPoint(_trans.position);
        _vec3MouseScreenSpace = new Vector3(clickPos.x, clickPos.y, _vec3TargetScreenSpace.z);
        _offsetPos = _trans.position - mainCamera.ScreenToWorldPoint(_vec3MouseScreenSpace);
    }

    public override void OnPress(Vector2 clickPos)
    {
        base.OnPress(clickPos);
        if (gameObject.activeSelf)
        {
            _vec3MouseScreenSpace = new Vector3(clickPos.x, clickPos.y, _vec3TargetScreenSpace.z);
            Vector3 pos = GameManager.Instance.MainCamera.ScreenToWorldPoint(_vec3MouseScreenSpace) + _offsetPos;
            
            // The two-argument vectors drop y, so this is the x-z distance from the bowl. Targets
            // 8.7 units or farther out are ignored, and moves under 0.5 units are skipped.
            if (Vector3.Distance(new Vector3(pos.x, pos.z), new Vector3(BowlPos.x, BowlPos.z)) < 8.7f)
            {
                pos.y = _minValueY;
                if (Vector3.Distance(_trans.position, pos) > 0.5f)
                {
                    BroadcastManager.Broadcast<bool>((ushort) EventType.GAME_8_EGGBLADE_MOVE, true);
                    _destinationPos = pos;
                }
            }
                
        }
    }

    public override void OnUp(Vector2 clickPos)
    {
        base.OnUp(clickPos);
        BroadcastManager.Broadcast<bool>((ushort)EventType.GAME_8_EGGBLADE_MOVE,false);
        if (Time.realtimeSinceStartup - _currentTime < 1)
        {
            Hashtable tw = new Hashtable();
            // The float sum is taken before concatenation, so a position of (1, 2, 3) gives the
            // string 1.8,2,3.
            tw["value"] = _trans.position.x + 0.8f + "," + _trans.position.y + "," + _trans.position.z;
            tw["time"] = "0.25";
            tw["callback"] = new Callback(MoveEndFirst);
            gameObject.AddComponent<MoveAnimationComponent>().GoStep(tw);
        }
    }

    private void Update()
    {
        if (_destinationPos != Vector3.zero)
        {
            // _destinationPos stays zero until a press sets it. Lerping by ten times the frame
            // time covers about a sixth of the remaining gap per frame at 60 fps.
            _trans.position = Vector3.Lerp(_trans.position, _destinationPos, Time.deltaTime*10);
        }
    }

    void MoveEndFirst()
    {
        // The reverse also takes 0.25 seconds, then strips the component so the next tap can add a
        // fresh one.
        GetComponent<MoveAnimationComponent>().Reverse(0.25f, RemoveMoveAni);
    }

    void RemoveMoveAni()
    {
        if( GetComponent<MoveAnimationComponent>() != null)
        {
            Destroy(GetComponent<MoveAnimationComponent>());
        }
    }
}
