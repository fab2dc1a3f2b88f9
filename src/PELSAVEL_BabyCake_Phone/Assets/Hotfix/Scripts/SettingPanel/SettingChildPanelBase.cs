/*
 * Base for settings sub-panels, whose default Open and Close only switch the object active or
 * inactive.
 */
using UnityEngine;

public abstract class SettingChildPanelBase : MonoBehaviour
{
    public virtual void Open(Callback callback = null)
    {
        gameObject.SetActive(true);
    }

    public virtual void Close()
    {
        gameObject.SetActive(false);
    }
}
