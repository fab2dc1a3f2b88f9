using UnityEngine;

/// <summary>
/// 碗：第一步盛放食材并搅拌，第二步把面糊倒进模具
/// </summary>
public class BowlMotionComponent : MotionComponent
{
    // 碗里的东西：食材（子节点名即食材名）和面糊
    public Transform Content;
    public GameObject Paste;
    public float RotateSpeed = 180f;
    // 倒满模具所需按住的时间
    public float FillTime = 3f;

    public Callback MoveFinishCallback;

    private int _ingredientNum;
    private bool _rotating;
    private bool _fillState;
    private bool _poured;
    private float _fillProgress;
    private Callback<float> _fillCallback;

    public int HaveIngredientNum
    {
        get { return _ingredientNum; }
    }

    public void MakeCakePasteState()
    {
        _fillState = false;
        _ingredientNum = 0;
        for (int i = 0; i < Content.childCount; i++)
        {
            Content.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void DisplayIngredient(string ingredientName)
    {
        Transform ingredient = Content.Find(ingredientName);
        if (ingredient != null && !ingredient.gameObject.activeSelf)
        {
            ingredient.gameObject.SetActive(true);
            _ingredientNum++;
        }
    }

    public void RotateIngredient()
    {
        _rotating = true;
    }

    public void StopRotateIngredient()
    {
        _rotating = false;
    }

    // 搅拌完成：食材变成面糊
    public void DisplayIsOver()
    {
        for (int i = 0; i < Content.childCount; i++)
        {
            Content.GetChild(i).gameObject.SetActive(false);
        }
        Paste.SetActive(true);
    }

    public void InitChooseMouldState()
    {
        DisplayIsOver();
        _fillState = false;
        _poured = false;
        _fillProgress = 0;
        _fillCallback = null;
        transform.rotation = Quaternion.identity;
    }

    public void FillMouldState(Callback<float> fillCallback)
    {
        _fillState = true;
        _fillCallback = fillCallback;
    }

    public override void OnClick(Vector2 clickPos)
    {
        if (_fillState && !_poured)
        {
            _poured = true;
            GoAnimation("Pour", PourEnd);
        }
    }

    // 按住倒面糊，报告进度；松开报告 -1
    public override void OnPress(Vector2 clickPos)
    {
        if (_fillState && _fillCallback != null && _fillProgress < 1f)
        {
            _fillProgress = Mathf.Min(1f, _fillProgress + Time.deltaTime / FillTime);
            _fillCallback(_fillProgress);
        }
    }

    public override void OnUp(Vector2 clickPos)
    {
        if (_fillState && _fillCallback != null)
        {
            _fillCallback(-1);
        }
    }

    private void PourEnd()
    {
        if (MoveFinishCallback != null)
        {
            MoveFinishCallback();
        }
    }

    private void Update()
    {
        if (_rotating)
        {
            Content.Rotate(0, RotateSpeed * Time.deltaTime, 0);
        }
    }
}
