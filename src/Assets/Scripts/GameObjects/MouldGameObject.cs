using UnityEngine;
using UnityFramework;

/// <summary>
/// 模具：选择模具、倒入面糊、烘焙
/// </summary>
public class MouldGameObject : MonoBehaviour
{
    // 模具模型（选择界面里显示的就是它）
    public GameObject Model;
    // 模具里的面糊
    public GameObject Paste;
    // 生面糊与烤好的蛋糕
    public Texture PasteTexture;
    public Texture CakeTexture;

    [SerializeField]
    private Vector3 _step2Offect;
    [SerializeField]
    private Vector3 _step2Scale = Vector3.one;

    private bool _filled;

    public GameObject MouldModel()
    {
        return Model;
    }

    public Vector3 Step2Offect()
    {
        return _step2Offect;
    }

    public Vector3 Step2Scale()
    {
        return _step2Scale;
    }

    public void ChooseMouldState()
    {
        _filled = false;
        Paste.SetActive(false);
    }

    public void FillMouldState()
    {
        _filled = false;
        SetPasteHeight(0);
        SetPasteTexture(PasteTexture);
    }

    public void SetFillMouldProgress(float progress)
    {
        if (_filled)
        {
            return;
        }
        SetPasteHeight(progress);
        if (progress >= 1f)
        {
            _filled = true;
            BroadcastManager.Broadcast(BroadcastType.FillMould_End);
        }
    }

    public void BakeState()
    {
        SetPasteHeight(1);
        SetPasteTexture(PasteTexture);
    }

    // 烘焙时面糊涨起来，烤好后换成蛋糕
    public void SetBakeProgress(float progress)
    {
        progress = Mathf.Clamp01(progress);
        Paste.SetActive(true);
        Paste.transform.localScale = new Vector3(1, 1 + progress * 0.3f, 1);
        SetPasteTexture(progress >= 1f ? CakeTexture : PasteTexture);
    }

    private void SetPasteHeight(float progress)
    {
        progress = Mathf.Clamp01(progress);
        Paste.SetActive(progress > 0);
        Paste.transform.localScale = new Vector3(1, progress, 1);
    }

    private void SetPasteTexture(Texture texture)
    {
        MeshRenderer renderer = Paste.GetComponent<MeshRenderer>();
        if (renderer != null)
        {
            renderer.material.SetTexture("_MainTex", texture);
        }
    }
}
