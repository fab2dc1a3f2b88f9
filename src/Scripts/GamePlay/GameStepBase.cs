/*
 * Base MonoBehaviour for game steps: common state, virtual lifecycle and input hooks, a raycast
 * helper, a resource-loading counter and a guide re-show timer. Subclasses count pending loads
 * through LoadAssetIfNeed and decrement _needLoadResCount in their load callbacks.
 * CurrentGuideIndex publishes the guide key to ProxyGame, CancelGuide hides it, and SecondPassed
 * shows it again after 8 calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityFramework;

public class GameStepBase : MonoBehaviour, IGameStep
{
    protected Camera _gameCamera;
    protected Cake _mainCake;
    [SerializeField]
    public EGAMESTEP EStep;
    public string StepName { get { return EStep.ToString(); } }

    /// <summary>
    /// Pending asset loads; incremented by LoadAssetIfNeed and decremented by subclass callbacks.
    /// </summary>
    protected int _needLoadResCount;

    protected bool _switchStepAble;
    private int _currentGuideIndex;
    /// <summary>
    /// Number of SecondPassed calls before a hidden guide is shown again.
    /// </summary>
    protected const int _guideReTipTime = 8;
    protected int _guideCountTime;

    public virtual void Init()
    {
        _needLoadResCount = 0;
    }

    public virtual IEnumerator Prepare(object customPar = null) { yield return null; }

    public virtual void ReleaseAsset()
    {
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    public virtual void BeginStep(Cake cake)
    {
        _mainCake = cake;
        _gameCamera = GameManager.Instance.MainCamera;
        ProxyGame.Instance.CurrentGameStep = EStep;
        // Goes through the property, so the guide key -1 is also published to ProxyGame.
        CurrentGuideIndex = -1;

        _switchStepAble = true;
    }

    public virtual void QuitStep()
    {
        // Writes the field directly, so unlike the setter nothing is published and the timer is
        // not reset.
        _currentGuideIndex = -1;
        BroadcastManager.Broadcast<EGAMESTEP>(BroadcastType.SHovel_PlayerData, EStep);
    }

    public virtual void ReleaseListener() { }

    public virtual void Finish()
    {
        Debug.Log(StepName + "Finish");
    }

    public virtual void OnClick(Vector2 clickPos) { }
    public virtual void OnPress(Vector2 clickPos) { }
    public virtual void OnTouchUp(Vector2 clickPos) { }

    /// <summary>
    /// Ray射线检测
    /// </summary>
    protected Transform RayHitTransform(Vector2 clickPos, ref Vector3 hitPoint)
    {
        if (_gameCamera != null)
        {
            Ray ray = _gameCamera.ScreenPointToRay(clickPos);
            // Only hits within 1400 units of the camera count.
            if (Physics.Raycast(ray, out RaycastHit hit, 1400f)) // 射线穿透到距离
            {
                Debug.DrawLine(ray.origin, hit.point, Color.blue);
                hitPoint = hit.point;
                return hit.transform;
            }
        }

        return null;
    }

    /// <summary>
    /// 加载资源
    /// </summary>
    protected bool LoadAssetIfNeed(AssetItem assetItem)
    {
        bool isLoad = false;
        // Items already waiting or loading are skipped, so a request in flight is not counted
        // twice.
        if (assetItem != null && assetItem.AssetStage != EASSETSTAGE.wait && assetItem.AssetStage != EASSETSTAGE.loading)
        {
            isLoad = true;
            _needLoadResCount++;
            ResourcesManager.Instance.Load(assetItem);
        }
        return isLoad;
    }


    #region 新手引导

    protected int CurrentGuideIndex
    {
        get { return _currentGuideIndex; }
        set
        { 
            _currentGuideIndex = value;
            ResetGuideCountTime();
            ProxyGame.Instance.CurrentGuideKey = _currentGuideIndex;
        }
    }

    /// <summary>
    /// 停止引导提示
    /// </summary>
    protected void CancelGuide()
    {
        // Hides the guide but keeps _currentGuideIndex, so SecondPassed can show it again.
        ProxyGame.Instance.CurrentGuideKey = -1;
        ResetGuideCountTime();
    }

    public void SecondPassed()
    {
        _guideCountTime--;
        // After a reset, the 8th call reaches zero and publishes the kept index again, then
        // restarts the count.
        if (_guideCountTime == 0)
        {
            ResetGuideCountTime();
            ProxyGame.Instance.CurrentGuideKey = _currentGuideIndex;
        }
    }

    protected void ResetGuideCountTime()
    {
        _guideCountTime = _guideReTipTime;
    }
    #endregion
}
