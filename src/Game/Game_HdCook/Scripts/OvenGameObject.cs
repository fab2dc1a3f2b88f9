/*
 * Tracks the oven door state. Opening tweens the door to zero local rotation over one second,
 * closing snaps it to -90 degrees on X, and a request for the current state does nothing.
 */
using DG.Tweening;
using UnityEngine;

public class OvenGameObject : MonoBehaviour
{
    // 门
    public GameObject Door;

    // 门是否已打开
    bool _doorOpening = false;

    // 开关
    public GameObject Button;
    
    // 烘焙步骤打开门或关闭门
    // open : true-门开 false-门关
    public void OpenDoor(bool open)
    {
        if (open != _doorOpening)
        {
            if (open)
            {
                Quaternion endValue = Quaternion.Euler(new Vector3(0, 0, 0));
                Door.transform.DOLocalRotateQuaternion(endValue, 1.0f);
            }
            else
            {
                Door.transform.localRotation = Quaternion.Euler(new Vector3(-90, 0, 0));
            }

            _doorOpening = open;
        }
    }
}
