/*
 * Input field that strips UTF-16 surrogate characters, such as most emoji, after every edit, and
 * moves the caret to the end shortly after the field is selected.
 */
using System.Text.RegularExpressions;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine;

public class InputFieldWrapper : InputField,ISelectHandler
{
    void Awake()
    {
        onValueChanged.AddListener(inputEnd);
    }

    public void inputEnd(string value)
    {
        var tempStr = text;
        tempStr = Regex.Replace(tempStr, @"\p{Cs}", string.Empty);
        text = tempStr;
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        StartCoroutine(MoveTextEnd_NextFrame());
    }

    IEnumerator MoveTextEnd_NextFrame()
    {
        // The caret move waits one fixed update, so it runs after the base OnSelect handling.
        yield return new WaitForFixedUpdate();                  
        MoveTextEnd(false);                    
    }
}
