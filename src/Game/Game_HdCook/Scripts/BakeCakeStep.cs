/*
 * Runs the cake-baking step of the game. Prepare loads the mould, the oven effects, the done
 * effect and the audio. Each load adds one to _needLoadResCount, and Prepare yields until the
 * success callbacks bring the count back to zero. BeginStep opens the waiting UI; once it appears,
 * UIWaitingAppeared sets up the camera, oven and mould, hooks OnUpdate, and then opens the bake UI
 * and the guide. A click on the oven button moves the camera. When that move ends, OnUpdate
 * advances the bake over _bakeTime seconds, and BakeComplete opens the door, plays sounds and
 * calls Finish three seconds later.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityFramework;
using UnityEngine;

/// <summary>
///蛋糕烘焙
/// </summary>
public class BakeCakeStep : GameStepBase
{
    /// <summary>
    /// Guide clips filled in guideNames order; index 0 is handed to the guide UI when it appears.
    /// </summary>
    AudioClip[] _guideAuido;
    // UI界面
    public static StepScreenArchor GameScreen2;

    // 模具
    MouldGameObject _mouldObject;

    // 烤箱
    OvenGameObject _oven;

    // 烤箱闪烁特效
    GameObject _ovenWorkingEffect;

    // 烤箱按钮光环
    GameObject _ovenButtonEffect;

    // 烘焙结束特效
    GameObject _doneEffect;

    /// <summary>
    /// Index 0 plays when the oven button is clicked, index 1 when baking completes.
    /// </summary>
    AudioClip[] _soundAudio;

    AudioClip _doneAudio;

    AssetItem _stepAssset;
    AssetItem _effectAsset;

    /// <summary>
    /// These names are also the keys read from the loaded sound asset, and the array length sets
    /// the length of _guideAuido.
    /// </summary>
    static string[] guideNames = new string[]
    {
        "s3_g1"
    };

    // 音频资源
    AssetItem _soundAsset;

    // 烘焙蛋糕时长
    float _bakeTime = 3;

    // 开始烘焙
    bool _beginBake;

    // 烘焙结束
    bool _endBake;

    // 烘焙计时
    float _currentTime;

    // 是否已经通知取消进入下一步
    bool isCancelNextStep = false;

    /// <summary>
    /// Only opens the waiting UI; the rest of the scene setup is deferred to UIWaitingAppeared.
    /// </summary>
    public override void BeginStep(Cake cake)
    {
        base.BeginStep(cake);

        UIManager.Instance.OpenUI(EUITYPE.Waiting, UIWaitingAppeared);
    }

    /// <summary>
    /// Resets both bake flags so a re-entered step cannot resume mid-bake, then undoes what
    /// UIWaitingAppeared hooked and destroys what the load callbacks created.
    /// </summary>
    public override void QuitStep()
    {
        base.QuitStep();

        _beginBake = false;
        _endBake = false;

        // Must pair with the += in UIWaitingAppeared, or OnUpdate keeps running after the step
        // quits.
        CoroutineManager.Instance.onUpdate -= OnUpdate;
        UIManager.Instance.CloseUI(EUITYPE.BakeCake);

        BroadcastManager.RemoveListener(1020, OnHomeClick);


        _guideAuido = null;
        Destroy(_mouldObject.gameObject);
        _mouldObject = null;

        Destroy(_ovenWorkingEffect);
        Destroy(_ovenButtonEffect);
        Destroy(_doneEffect);

        _soundAudio = null;
        // Nulling the clip and destroying the effects makes the checks in Prepare load the effect
        // asset again on the next entry.
        if (_doneAudio != null)
	    {
            _doneAudio.UnloadAudioData();
	    }
        _doneAudio = null;
    }

    /// <summary>
    /// The step, effect and sound AssetItems are built once and reused, but each is loaded again
    /// whenever the objects it produces are null, as they are after QuitStep.
    /// </summary>
    public override IEnumerator Prepare(object customPar = null)
    {
        GameScreen2 = GameManager.Instance.GameScreen2;
        _gameCamera = GameManager.Instance.MainCamera;
        if (GameScreen2 == null)
        {
            Debug.LogError(StepName + "获取场景失败");
        }

        string mouldId = GameManager.Instance.MainCake.MouldId;
        if (!string.IsNullOrEmpty(mouldId))
        {
            string strName = "mould" + mouldId;
            AssetItem item = new AssetItem("gameobject/mould", new string[] { strName });
            item.SetHotUpdate(true).SetFinishCallBack(LoadMouldDone);

            // The count is raised before Load, so a callback that fires at once still finds a
            // matching increment.
            _needLoadResCount++;
            ResourcesManager.Instance.Load(item);
        }

        // Destroyed Unity objects compare equal to null, so after QuitStep this branch loads the
        // oven effects again.
        if (_ovenWorkingEffect == null || _ovenButtonEffect == null)
        {
            if (_stepAssset == null)
            {
                string[] strAssetNameArr = new string[] { "ovenWorkingEffect", "ovenButtoLight" };
                _stepAssset = new AssetItem("gameobject/step4", strAssetNameArr);
                _stepAssset.SetHotUpdate(true).SetFinishCallBack(LoadStepAssetDone);
            }

            _needLoadResCount++;
            ResourcesManager.Instance.Load(_stepAssset);
        }

        if (_doneEffect == null || _doneAudio == null)
        {
            if (_effectAsset == null)
            {
                _effectAsset = new AssetItem("effect/done1", new string[]{"done1", "s1_s4"});
                _effectAsset.SetHotUpdate(true).SetFinishCallBack(LoadEffectAssetDone);
            }

            _needLoadResCount++;
            ResourcesManager.Instance.Load(_effectAsset);
        }

        if (_guideAuido == null)
        {
            if (_soundAsset == null)
            {
                List<string> audioGuideUrl = new List<string>();
                // The request is the guide names followed by the two step sounds, e.g. {"s3_g1",
                // "s3_s0", "s3_s1"}.
                audioGuideUrl.AddRange(guideNames);

                audioGuideUrl.Add("s3_s0");
                audioGuideUrl.Add("s3_s1");
                _soundAsset = new AssetItem("sound/step3", audioGuideUrl.ToArray());
                _soundAsset.SetHotUpdate(true).SetFinishCallBack(LoadSoundAssetDone);
            }

            _needLoadResCount++;
            ResourcesManager.Instance.Load(_soundAsset);
        }

        UIManager.Instance.LoadUI(EUITYPE.BakeCake);

        // Polls once per fixed update until every started load has reported success.
        while (_needLoadResCount > 0)
        {
            yield return new WaitForFixedUpdate();
        }

        yield return null;
    }

    /// <summary>
    /// Unloads only the three cached items; the mould item is local to Prepare and is not unloaded
    /// here.
    /// </summary>
    public override void ReleaseAsset()
    {
        ResourcesManager.Instance.UnLoad(_stepAssset);
        ResourcesManager.Instance.UnLoad(_effectAsset);
        ResourcesManager.Instance.UnLoad(_soundAsset);

        base.ReleaseAsset();
    }

    /// <summary>
    /// Finish runs from a 3-second Invoke in BakeComplete, so a Home press in that gap sets
    /// isCancelNextStep and stops the move to RETOUCH.
    /// </summary>
    public override void Finish()
    {
        if (isCancelNextStep) { return; }
        base.Finish();
        BroadcastManager.Broadcast(2015, EGAMESTEP.RETOUCH);
    }

    // 模具
    void LoadMouldDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.success)
        {
            if (_mouldObject != null)
            {
                Destroy(_mouldObject);
                _mouldObject = null;
            }

            // The mould item requests a single name, "mould" + id, so index 0 is that prefab.
            GameObject obj = (GameObject)Instantiate(item.AssetObjectDic[item.AssetNameList[0]]);
            GameObjectTool.ReplaceNameWithoutClone(obj);
            obj.transform.SetParent(transform);

            MouldGameObject mouldObj = obj.GetComponent<MouldGameObject>();
            mouldObj.transform.localScale = new Vector3(0.62f, 0.62f, 0.5f);
            _mouldObject = mouldObj;
            // The mould stays hidden until UIWaitingAppeared places it at MouldArchor.
            _mouldObject.BakeState();
            _mouldObject.gameObject.SetActive(false);
            _needLoadResCount--;
        }
        else
        {
            Debug.LogError(StepName + " 加载资源失败");
        }
    }

    // step4整个资源包
    void LoadStepAssetDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.success)
        {
            // Each effect is created only when missing, so a reload never duplicates one that
            // still exists.
            if (_ovenWorkingEffect == null)
            {
                GameObject workingEffect = (GameObject)Instantiate(item.AssetObjectDic["ovenWorkingEffect"]);
                GameObjectTool.ReplaceNameWithoutClone(workingEffect);
                workingEffect.transform.SetParent(transform);
                _ovenWorkingEffect = workingEffect;
                _ovenWorkingEffect.SetActive(false);
            }

            if (_ovenButtonEffect == null)
            {
                GameObject buttonLightEffect = (GameObject)Instantiate(item.AssetObjectDic["ovenButtoLight"]);
                GameObjectTool.ReplaceNameWithoutClone(buttonLightEffect);
                buttonLightEffect.transform.SetParent(transform);
                _ovenButtonEffect = buttonLightEffect;
                _ovenButtonEffect.SetActive(false);
            }

            _needLoadResCount--;
        }
        else
        {
            Debug.LogError(StepName + " 加载资源失败");
        }
    }

    // 特效
    void LoadEffectAssetDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.success)
        {
            if (_doneEffect == null)
            {
                // Parented here but positioned later at Done_EffectArchor in UIWaitingAppeared.
                _doneEffect = Instantiate(item.AssetObjectDic["done1"] as GameObject, transform);
                _doneEffect.SetActive(false);

                GameObjectTool.ReplaceNameWithoutClone(_doneEffect);
            }

            if (_doneAudio == null)
            {
                _doneAudio = item.AssetObjectDic["s1_s4"] as AudioClip;
            }

            _needLoadResCount--;
        }
        else
        {
            Debug.LogError("步骤4 加载资源失败");
        }
    }

    // 声音资源
    void LoadSoundAssetDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.success)
        {
            if (_guideAuido == null)
            {
                _guideAuido = new AudioClip[guideNames.Length];
                for (int i = 0; i < _guideAuido.Length; i++)
                {
                    // Slot i holds the clip named guideNames[i].
                    AudioClip audioClip = item.AssetObjectDic[guideNames[i]] as AudioClip;
                    _guideAuido[i] = audioClip;
                }
            }

            if (_soundAudio == null)
            {
                _soundAudio = new AudioClip[2];
                _soundAudio[0] = item.AssetObjectDic["s3_s0"] as AudioClip;
                _soundAudio[1] = item.AssetObjectDic["s3_s1"] as AudioClip;
            }
            
            _needLoadResCount--;
        }
        else
        {
            Debug.LogError(StepName + " 加载音频资源失败");
        }
    }

    /// <summary>
    /// Runs once the waiting screen covers the view: it resets the flags, shows the scene, snaps
    /// the oven door shut and copies the pose and field of view of Step4_Camera onto the main
    /// camera.
    /// </summary>
    void UIWaitingAppeared(UIBase uibase)
    {
        _beginBake = false;
        _endBake = false;
        isCancelNextStep = false;

        GameScreen2.gameObject.SetActive(true);
        _oven = GameScreen2.ArchorDic["step4_oven"].GetComponent<OvenGameObject>();
        _oven.OpenDoor(false);

        Transform cameraPos = GameScreen2.ArchorDic["Step4_Camera"];
        // The anchor's Camera serves only as a source for the field of view.
        Camera cam = cameraPos.GetComponent<Camera>();

        GameManager.Instance.MainCamera.transform.position = cameraPos.transform.position;
        GameManager.Instance.MainCamera.transform.rotation = cameraPos.transform.rotation;
        GameManager.Instance.MainCamera.fieldOfView = cam.fieldOfView;

        if (_mouldObject != null)
        {
            _mouldObject.gameObject.SetActive(true);
            Transform mouldArchor = GameScreen2.ArchorDic["MouldArchor"];
            _mouldObject.transform.position = mouldArchor.position;
            _mouldObject.SetBakeProgress(0);
        }
        else
        {
            Debug.LogError("未指定模具ID");
        }

        Transform doneEffectPos = GameScreen2.ArchorDic["Done_EffectArchor"];
        _doneEffect.transform.position = doneEffectPos.position;
                
        // Subscribing here is harmless before the click, because OnUpdate does nothing until
        // _beginBake is set.
        CoroutineManager.Instance.onUpdate += OnUpdate;

        UIManager.Instance.OpenUI(EUITYPE.BakeCake, UIBakeCakeAppeared);

        BroadcastManager.AddListener(1020, OnHomeClick);
    }

    void UIBakeCakeAppeared(UIBase uibase)
    {
        // Keeps the waiting screen up for one more second after the bake UI has appeared.
        Invoke("HideUIWaiting", 1f);
    }

    void HideUIWaiting()
    {
        UIManager.Instance.CloseUI(EUITYPE.Waiting);
        UIManager.Instance.OpenUI(EUITYPE.Guide, UIGuideAppeared);
    }

    void UIGuideAppeared(UIBase uibase)
    {
        UIGuide uiGuide = uibase as UIGuide;
        // Starts guide 0 with the first guide clip.
        uiGuide.SetGuideInfo(EStep, 0, _guideAuido[0], null);
        CurrentGuideIndex = 0;
    }

    // 点击了烤箱上的按钮
    void OvenButtonOnClick()
    {
        // -1 clears the current guide once the player has acted.
        CurrentGuideIndex = -1;
        // 隐藏显示UI
        BroadcastManager.Broadcast(2005, false);

        Transform cameraPos = GameScreen2.ArchorDic["Step4_Bake_Camera"];
        Camera cam = cameraPos.GetComponent<Camera>();
        // Only the position is tweened, over 0.5 s, and baking starts when the tween completes.
        GameManager.Instance.MainCamera.transform.DOMove(cameraPos.transform.position, 0.5f).OnComplete(BakeCameraMoveEnd);

        _ovenWorkingEffect.SetActive(true);
        Transform workingEffectPos = GameScreen2.ArchorDic["EffectArchor"];
        _ovenWorkingEffect.transform.position = workingEffectPos.position;

        _ovenButtonEffect.SetActive(true);
        Transform buttonEffectPos = GameScreen2.ArchorDic["Button_EffectArchor"];
        _ovenButtonEffect.transform.position = buttonEffectPos.position;

        AudioManager.Instance.PlaySound(_soundAudio[0]);
    }

    public override void OnClick(Vector2 clickPos)
    {
        base.OnClick(clickPos);

        // Ignores clicks once baking has begun, so the button cannot restart the bake.
        if (_beginBake) { return; }

        Vector3 hitPoint = Vector3.zero;
        Transform hitTransform = RayHitTransform(clickPos, ref hitPoint);
        if (hitTransform != null)
        {
            // Matches the hit by object name, not by reference.
            if (hitTransform.name == _oven.Button.name)
            {
                OvenButtonOnClick();
            }
        }
    }

    // 烘焙
    void OnUpdate()
    {
        if (_beginBake)
        {
            // After the end, OnUpdate returns early but stays subscribed until QuitStep.
            if (_endBake)
            {
                return;
            }

            _currentTime += Time.deltaTime;
            // Progress is elapsed time over duration, e.g. 1.5 / 3 = 0.5. The last frame can pass
            // slightly above 1, e.g. 3.02 / 3.
            _mouldObject.SetBakeProgress(_currentTime / _bakeTime);

            // The strict > ends the bake on the first frame past 3 s, and _endBake keeps
            // BakeComplete from being scheduled twice.
            if (_currentTime > _bakeTime)
            {
                _endBake = true;
                Invoke("BakeComplete", 0.5f);
            }
        }
    }

    // 烘焙完成
    void BakeComplete()
    {
        _ovenWorkingEffect.SetActive(false);
        _ovenButtonEffect.SetActive(false);
        _oven.OpenDoor(true);

        Transform cameraPos = GameScreen2.ArchorDic["Step4_End_Camera"];
        Camera cam = cameraPos.GetComponent<Camera>();
        GameManager.Instance.MainCamera.transform.DOMove(cameraPos.transform.position, 0.5f);

        BroadcastManager.Broadcast(2005, true);

        // When this clip ends, FinishAudioDone shows the done effect and plays the done sound.
        AudioManager.Instance.PlaySound(_soundAudio[1], false, 1, FinishAudioDone);

        // Finish is timed at 3 s regardless of how long the audio runs.
        Invoke("Finish", 3f);
    }

    void FinishAudioDone(AudioClip audio)
    {
        // Unity's bool conversion is false for a destroyed object, so the effect is skipped if it
        // has already been destroyed.
        if (_doneEffect)
        {
            _doneEffect.SetActive(true);
        }
        AudioManager.Instance.PlaySound(_doneAudio);
    }

    // 摄像头移动结束（开始烘焙）
    void BakeCameraMoveEnd()
    {
        // The timer is reset here so each bake counts from zero from the moment the camera
        // arrives.
        _beginBake = true;
        _currentTime = 0;
    }

    void OnHomeClick()
    {
        // _switchStepAble lets only the first Home press broadcast, and isCancelNextStep blocks
        // the pending Finish.
        if (_switchStepAble)
        {
            _switchStepAble = false;
            isCancelNextStep = true;
            BroadcastManager.Broadcast(2015, EGAMESTEP.MAIN_MENU);
            UmengHandle.Instance.Event(UmengEvent.game_home);
        }
    }
}
