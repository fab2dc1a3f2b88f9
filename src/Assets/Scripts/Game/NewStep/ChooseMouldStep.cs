/*
 * Runs the stage where the player picks a mould and then fills it from a bowl. Prepare starts
 * loading the moulds, bowl, character, finish effect and audio, then waits on the shared
 * _needLoadResCount counter, which each load callback lowers on success. BeginStep opens a waiting
 * screen. Its callback chain (UIWaitingAppeared, UIAppeared, HideUIWaiting, UIGuideAppeared) lays
 * out the scene, hands the moulds to the choose UI, registers broadcast listeners and starts the
 * voice guide. The next button switches from choosing to filling, where bowl progress drives the
 * selected mould until FillMould_End marks completion and Finish moves on, while QuitStep removes
 * the listeners and objects again.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityFramework;
public class ChooseMouldStep : GameStepBase
{
    /// <summary>
    /// Assigned in Prepare from GameManager; the placement code below looks up scene anchors by
    /// name in its ArchorDic.
    /// </summary>
    public static StepScreenArchor GameScreen1;
    private AudioClip[] _guideAuido;
    private MouldGameObject[] _mouldObjects;
    private bool _hadFillMould = false;//进入到填充模具界面

    private CharacterCameObject _maoxiaomei;
    private BowlMotionComponent _bowl;
    private GameObject _doneEffect;

    private AudioClip[] _mouldNameAudio;
    private AudioClip _soundAudio;
    private AudioClip _doneAudio;
    /// <summary>
    /// Drives the mould folder names, the name-clip keys and both array sizes, so it must match the
    /// number of mould assets and name clips.
    /// </summary>
    private int mouldCount = 10;

    /// <summary>
    /// Each mould name clip key is this prefix followed by the 1-based mould number.
    /// </summary>
    private string _mouldSoundHead = "s2_n0_";

    /// <summary>
    /// Set by FillEnd and cleared by BeginStep and by going back out of filling; Finish does
    /// nothing while it is false.
    /// </summary>
    private bool isComplete;
    /// <summary>
    /// Delay read from the guide UI in UIGuideAppeared, reused when going back restarts the guide
    /// timer.
    /// </summary>
    private float nextGuideCD;

    /// <summary>
    /// Kept across runs so a later Prepare reuses the same items; ReleaseAsset unloads three of
    /// them.
    /// </summary>
    AssetItem _moudldAsset, _bowlAsset,_effectAsset,_soundAsset;
    /// <summary>
    /// Setup continues in UIWaitingAppeared once the waiting screen is open, which needs Prepare to
    /// have filled the mould, bowl, character and effect fields.
    /// </summary>
    public override void BeginStep(Cake cake)
    {
        base.BeginStep(cake);
        isComplete = false;
        AudioManager.Instance.StopSound();
        UIManager.Instance.OpenUI(EUITYPE.Waiting, UIWaitingAppeared);
    }
    public override void QuitStep()
    {
        base.QuitStep();
        UIManager.Instance.CloseUI(EUITYPE.ChooseMould);
        // Removes exactly the listeners UIAppeared added, so no handler fires after the step ends.
        BroadcastManager.RemoveListener<int>((ushort)BroadcastType.StepTwoSeleteMoud, MouldOnSelete);
        BroadcastManager.RemoveListener((ushort)BroadcastType.UIHomeBtn, OnHomeClick);
        BroadcastManager.RemoveListener((ushort)BroadcastType.UILastBtn, OnLastStepClick);
        BroadcastManager.RemoveListener((ushort)BroadcastType.UINextBtn, OnNextStepClick);
        BroadcastManager.RemoveListener((ushort)BroadcastType.FillMould_End, FillEnd);
        BroadcastManager.RemoveListener((ushort)BroadcastType.S2_ScrollViewAnyBtnClick, OnScrollViewAnyBtnClick);
        for (int i = 0; i < _mouldObjects.Length; i++)
        {
            Destroy(_mouldObjects[i].gameObject);
        }
        _mouldObjects = null;
        _guideAuido = null;

        // Name clips and the done clip have their audio data unloaded, while the guide clips and
        // fill sound only lose the reference.
        if (_mouldNameAudio != null)
        {
            for (int i = 0; i < _mouldNameAudio.Length; i++)
            {
                _mouldNameAudio[i].UnloadAudioData();
            }
        }
        _mouldNameAudio = null;

        if (_doneAudio != null)
            _doneAudio.UnloadAudioData();
        _doneAudio = null;

        // Stops a pending guide timer so it cannot change the guide index after the step has quit.
        if (co_TransNextGuide != null) StopCoroutine(co_TransNextGuide);

        // Unity's overloaded null check reports destroyed objects as null, so the next Prepare
        // sees these fields as missing and loads them again.
        Destroy(_bowl.gameObject);
        Destroy(_maoxiaomei.gameObject);
        Destroy(_doneEffect);

        _soundAudio = null;
    }
    /// <summary>
    /// Each missing resource group creates its AssetItem once and passes it to LoadAssetIfNeed;
    /// completion callbacks build the objects and decrement _needLoadResCount, and the loop at the
    /// end polls that counter every fixed update.
    /// </summary>
    public override IEnumerator Prepare(object customPar = null)
    {
        GameScreen1 = GameManager.Instance.GameScreen1;
        if (GameScreen1 == null)
        {
            Debug.LogError(StepName + "获取场景失败");
        }

        if (_mouldObjects == null)
        {
            if (_moudldAsset == null)
            {
                // Builds one folder name per mould, for example i = 0 gives "mould01" and i = 9
                // gives "mould10".
                var folders = new string[mouldCount];
                for (int i = 0; i < mouldCount; i++)
                {
                    folders[i] = string.Format("mould{0:D2}", i + 1);
                }
                _moudldAsset = new AssetItem("gameobject/mould", folders).SetHotUpdate(true).SetFinishCallBack(LoadMouldDone);
            }
            LoadAssetIfNeed(_moudldAsset);
        }

        if (_bowl == null)
        {
            if (_bowlAsset == null)
            {
                _bowlAsset = new AssetItem("gameobject/step1", "bowl").SetHotUpdate(true).SetFinishCallBack(LoadBowlDone);
            }
            LoadAssetIfNeed(_bowlAsset);
        }

        if (_maoxiaomei == null)
        {
            AssetItem asset = new AssetItem("char/maoxiaomei", "maoxiaomei").SetHotUpdate(true).SetFinishCallBack(LoadCharDone);
            LoadAssetIfNeed(asset);
        }

        // The effect and done clip share one item, so missing either reloads it; the callback
        // fills only whichever is still null.
        if (_doneEffect == null || _doneAudio == null)
        {
            if (_effectAsset == null)
            {
                _effectAsset = new AssetItem("effect/done1", "done1", "s1_s4").SetHotUpdate(true).SetFinishCallBack(LoadEffectAssetDone);
            }
            LoadAssetIfNeed(_effectAsset);
        }

        // One item holds the guide clips, then the mould name clips, then the fill sound "s2_s0".
        if (_guideAuido == null || _mouldNameAudio == null || _soundAudio == null)
        {
            if (_soundAsset == null)
            {
                var soundFiles = new System.Collections.Generic.List<string>();
                soundFiles.AddRange(guideNames);

                for (int i = 0; i < mouldCount; i++)
                {
                    // The format string has no placeholder, so the empty argument is unused; i = 9
                    // yields "s2_n0_10", the same key LoadSoundAssetDone looks up.
                    soundFiles.Add(string.Format(_mouldSoundHead + (i + 1).ToString(), ""));
                }

                soundFiles.Add("s2_s0");
                _soundAsset = new AssetItem("sound/step2", soundFiles.ToArray()).SetHotUpdate(true).SetFinishCallBack(LoadSoundAssetDone);
            }
            LoadAssetIfNeed(_soundAsset);
        }

        UIManager.Instance.LoadUI(EUITYPE.ChooseMould);

        // The counter is lowered only in the success branches of the load callbacks.
        while (_needLoadResCount > 0)
        {
            yield return new WaitForFixedUpdate();
        }
        yield return null;
    }
    /// <summary>
    /// The character item is unloaded in LoadCharDone right after instantiation, and the effect
    /// item is not listed here.
    /// </summary>
    public override void ReleaseAsset()
    {
        ResourcesManager.Instance.UnLoad(_moudldAsset);
        ResourcesManager.Instance.UnLoad(_bowlAsset);
        ResourcesManager.Instance.UnLoad(_soundAsset);
        base.ReleaseAsset();
    }
    /// <summary>
    /// Reached from the next button while filling or from FillEnd's delayed Invoke; clearing
    /// _switchStepAble makes a second call do nothing.
    /// </summary>
    public override void Finish()
    {
        if (isComplete && _switchStepAble)
        {
            _switchStepAble = false;
            base.Finish();
            if (_seletedIndex != -1)
                _mainCake.SetMouldId((_seletedIndex + 1).ToString("D2"));
            BroadcastManager.Broadcast((ushort)BroadcastType.StepChange, EGAMESTEP.Step3);

            //友盟统计（完成游戏）
            string moldNumber = (_seletedIndex + 1).ToString();
            UmengHandle.Instance.Event(UmengEvent.game_3_molds, moldNumber);
        }
    }

    /// <summary>
    /// -1 means no mould is chosen; otherwise it indexes both _mouldObjects and _mouldNameAudio.
    /// </summary>
    int _seletedIndex = -1;
    /// <summary>
    /// Handles the StepTwoSeleteMoud broadcast, hiding the previous mould first so only one mould
    /// is active at a time.
    /// </summary>
    void MouldOnSelete(int index)
    {
        if (_seletedIndex != -1)
        {
            _mouldObjects[_seletedIndex].gameObject.SetActive(false);
        }
        _seletedIndex = index;
        _mouldObjects[index].gameObject.SetActive(true);
        AudioManager.Instance.PlaySound(_mouldNameAudio[index]);

        CurrentGuideIndex = 3;
    }
    /// <summary>
    /// May run with no mould selected, in which case only the bowl and character appear and fill
    /// progress reaches no mould.
    /// </summary>
    void BeginFillMould()
    {
        _hadFillMould = true;
        // Reset so the first progress report from the bowl starts the fill sound.
        _isFilling = false;

        BroadcastManager.Broadcast((ushort)BroadcastType.FillMould_Begin);
        //maoxiaomei
        Transform charArchor = GameScreen1.ArchorDic["Step3_CharArchor"];
        _maoxiaomei.transform.position = charArchor.position;
        _maoxiaomei.transform.rotation = charArchor.rotation;
        _maoxiaomei.transform.localScale = new Vector3(0.4928f, 0.4928f, 0.4928f);
        _maoxiaomei.gameObject.SetActive(true);
        _maoxiaomei.PlayAnimation(ECHARANIMATION.Carry);
        //bowl
        Transform bowlArchor = GameScreen1.ArchorDic["Step3_BowlArchor"];
        _bowl.transform.position = bowlArchor.position;
        _bowl.transform.localScale = new Vector3(0.495f, 0.495f, 0.495f);
        _bowl.gameObject.SetActive(true);
        // The bowl reports pouring progress through SetFillMouldProgress from here on.
        _bowl.FillMouldState(SetFillMouldProgress);

        if (_seletedIndex != -1)
        {
            _mouldObjects[_seletedIndex].FillMouldState();
        }

        // Kills the step-2 camera tweens so they do not fight the new 2 s move; the ids must match
        // those QuiteFillMould starts.
        DOTween.Kill("Step2_CameraMove");
        DOTween.Kill("Step2_CameraRotate");
        Transform camArchor = GameScreen1.ArchorDic["Step3_Camera"];
        Camera cam = camArchor.GetComponent<Camera>();
        GameManager.Instance.MainCamera.transform.DOMove(cam.transform.position, 2f).SetId("Step3_CameraMove");
        GameManager.Instance.MainCamera.transform.DORotate(cam.transform.rotation.eulerAngles, 2f).SetId("Step3_CameraRotate");
        _gameCamera = GameManager.Instance.MainCamera;

        CurrentGuideIndex = 4;
    }
    /// <summary>
    /// Reverses BeginFillMould and returns to the choosing view, clearing the selection so a mould
    /// must be picked again; the camera tweens back in 0.5 s while the field of view snaps at once.
    /// </summary>
    void QuiteFillMould()
    {
        _hadFillMould = false;
        BroadcastManager.Broadcast((ushort)BroadcastType.FillMould_Quite);


        _maoxiaomei.gameObject.SetActive(false);
        _bowl.gameObject.SetActive(false);
        _bowl.InitChooseMouldState();

        if (_seletedIndex != -1)
        {
            _mouldObjects[_seletedIndex].FillMouldState();
            _mouldObjects[_seletedIndex].gameObject.SetActive(false);
        }
        _seletedIndex = -1;

        _hadFillMould = false;

        GameScreen1.ArchorDic["step_scene_1_tablecloth_2"].gameObject.SetActive(false);
        // Kills the fill-view tweens started in BeginFillMould before tweening back.
        DOTween.Kill("Step3_CameraMove");
        DOTween.Kill("Step3_CameraRotate");
        Transform camArchor = GameScreen1.ArchorDic["Step2_Camera"];
        Camera cam = camArchor.GetComponent<Camera>();
        GameManager.Instance.MainCamera.transform.DOMove(camArchor.transform.position, 0.5f).SetId("Step2_CameraMove");
        GameManager.Instance.MainCamera.transform.DORotateQuaternion(camArchor.transform.rotation, 0.5f).SetId("Step2_CameraRotate");
        GameManager.Instance.MainCamera.fieldOfView = cam.fieldOfView;

        Transform mouldArchor = GameScreen1.ArchorDic["MouldArchor"];
    }

    bool _isFilling = false;
    /// <summary>
    /// Progress -1 stops the sound and resets _isFilling so the next pour restarts it. Trace: 0.5
    /// first starts the sound once; 0.97 stops it, but _isFilling stays true, so it is not
    /// restarted and 0.97 still reaches the mould.
    /// </summary>
    void SetFillMouldProgress(float progress)
    {
        if (progress == -1 || progress > 0.95)
        {
            AudioManager.Instance.StopSound(_soundAudio);

            if (progress == -1)
            {
                _isFilling = false;
                return;
            }


        }

        if (!_isFilling)
        {
            AudioManager.Instance.PlaySound(_soundAudio,false,-1);
            _isFilling = true;
        }

        // Any fill progress on a chosen mould cancels the current guide prompt.
        if (_seletedIndex != -1)
        {
            CancelGuide();
            _mouldObjects[_seletedIndex].SetFillMouldProgress(progress);
        }
        else
        {
            // With no mould chosen the sound is stopped right after being started, so pouring
            // without a mould stays silent.
            AudioManager.Instance.StopSound(_soundAudio);
        }
    }
    /// <summary>
    /// Listener for FillMould_End; Finish runs by name after 3 s, OnHomeClick cancels that call,
    /// and going back clears isComplete so it returns without acting.
    /// </summary>
    void FillEnd()
    {
        _doneEffect.SetActive(true);
        AudioManager.Instance.PlaySound(_doneAudio);

        CurrentGuideIndex = -1;

        isComplete = true;
        Invoke("Finish", 3f);

    }
    /// <summary>
    /// Assigned to the bowl's MoveFinishCallback in LoadBowlDone.
    /// </summary>
    void BowlAnimaEnd()
    {
        CurrentGuideIndex = 5;
    }
    /// <summary>
    /// Mould i is built from the item's AssetNameList order, starts in its choose state and
    /// inactive; the null check stops a repeated callback from building duplicates.
    /// </summary>
    void LoadMouldDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.success)
        {
            if (_mouldObjects == null)
            {
                _mouldObjects = new MouldGameObject[mouldCount];
                for (int i = 0; i < mouldCount; i++)
                {
                    GameObject go = (GameObject)Instantiate(item.AssetObjectDic[item.AssetNameList[i]]);
                    go.ReplaceNameWithoutClone();
                    go.transform.SetParent(transform);
                    MouldGameObject mould = go.GetComponent<MouldGameObject>();
                    _mouldObjects[i] = mould;
                    mould.ChooseMouldState();
                    go.SetActive(false);
                }
            }

            _needLoadResCount--;
        }
        else
        {
            Debug.LogError(StepName + "加载资源失败");
        }
    }
    void LoadBowlDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.success)
        {
            if (_bowl == null)
            {
                // The instance keeps a reference to this step through MoveFinishCallback and
                // starts hidden until BeginFillMould shows it.
                GameObject go = (GameObject)Instantiate(item.AssetObjectDic["bowl"]);
                go.ReplaceNameWithoutClone();
                go.transform.SetParent(transform);
                _bowl = go.GetComponent<BowlMotionComponent>();
                _bowl.MoveFinishCallback = BowlAnimaEnd;
                go.SetActive(false);
            }

            _needLoadResCount--;

        }
        else
        {
            Debug.LogError(StepName + "加载资源失败");
        }
    }
    void LoadCharDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.success)
        {
            if (_maoxiaomei == null)
            {
                GameObject go = (GameObject)Instantiate(item.AssetObjectDic["maoxiaomei"]);
                go.ReplaceNameWithoutClone();
                go.transform.SetParent(transform);
                _maoxiaomei = go.GetComponent<CharacterCameObject>();
                go.SetActive(false);
            }
            _needLoadResCount--;

            // The character's source item is unloaded right after its instance is created.
            ResourcesManager.Instance.UnLoad(item);
        }
        else
        {
            Debug.LogError(StepName + "加载资源失败");
        }
    }
    void LoadEffectAssetDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.success)
        {
            if (_doneEffect == null)
            {
                // Created under this step's transform and hidden until FillEnd shows it.
                _doneEffect = Instantiate((GameObject)item.AssetObjectDic["done1"], transform);
                _doneEffect.SetActive(false);
                _doneEffect.ReplaceNameWithoutClone();
            }
            if (_doneAudio == null)
            {
                _doneAudio = item.AssetObjectDic["s1_s4"] as AudioClip;
            }
            _needLoadResCount--;
        }
        else
        {
            Debug.LogError("步骤3 加载资源失败");
        }
    }
    void LoadSoundAssetDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.success)
        {
            // Clips are taken only when the bundle name contains "step2", yet the counter is
            // lowered for any successful item.
            if (item.AssetBundleName.Contains("step2"))
            {
                if (_guideAuido == null)
                {
                    _guideAuido = new AudioClip[guideNames.Length];
                    for (int i = 0; i < _guideAuido.Length; i++)
                    {
                        AudioClip audio = item.AssetObjectDic[guideNames[i]] as AudioClip;
                        _guideAuido[i] = audio;
                    }
                }
                if (_mouldNameAudio == null)
                {
                    _mouldNameAudio = new AudioClip[mouldCount];
                    for (int i = 0; i < _mouldNameAudio.Length; i++)
                    {
                        AudioClip audio = item.AssetObjectDic[_mouldSoundHead + (i + 1).ToString()] as AudioClip;
                        _mouldNameAudio[i] = audio;
                    }
                }
                if (_soundAudio == null)
                {
                    _soundAudio = item.AssetObjectDic["s2_s0"] as AudioClip;
                }
            }
            _needLoadResCount--;
        }
        else
        {
            Debug.LogError(StepName + " 加载音频资源失败");
        }
    }
    /// <summary>
    /// _guideAuido[i] matches entry i here; clips 0, 1 and 2 are used for guide entries 0, 1 and 4.
    /// </summary>
    static string[] guideNames = { "s2_g1", "s2_g2", "s2_g3" };


    /// <summary>
    /// Resets the selection and filling flag, then snaps the camera to the Step2 anchor with no
    /// tween before opening the choose UI.
    /// </summary>
    void UIWaitingAppeared(UIBase uibase)
    {
        _seletedIndex = -1;
        _hadFillMould = false;

        GameScreen1.gameObject.SetActive(true);
        GameScreen1.ArchorDic["step_scene_1_tablecloth_2"].gameObject.SetActive(false);
        Transform camArchor = GameScreen1.ArchorDic["Step2_Camera"];
        Camera cam = camArchor.GetComponent<Camera>();
        GameManager.Instance.MainCamera.transform.position = camArchor.transform.position;
        GameManager.Instance.MainCamera.transform.rotation = camArchor.transform.rotation;
        GameManager.Instance.MainCamera.fieldOfView = cam.fieldOfView;

        Transform mouldArchor = GameScreen1.ArchorDic["MouldArchor"];
        for (int i = 0; i < _mouldObjects.Length; i++)
        {
            // Each mould sits at the shared anchor plus its own offset and takes its own scale.
            _mouldObjects[i].transform.position = mouldArchor.position + _mouldObjects[i].Step2Offect();
            _mouldObjects[i].transform.localScale = _mouldObjects[i].Step2Scale();
        }
        _maoxiaomei.gameObject.SetActive(false);
        _bowl.gameObject.SetActive(false);
        _bowl.InitChooseMouldState();

        Transform featuresArchor = GameScreen1.ArchorDic["Step3_DoneEffect_Archor"];
        _doneEffect.transform.position = featuresArchor.position;
        UIManager.Instance.OpenUI(EUITYPE.ChooseMould, UIAppeared);
    }
    /// <summary>
    /// Listeners are registered only once the choose UI is open, so earlier broadcasts cannot reach
    /// the handlers.
    /// </summary>
    void UIAppeared(UIBase ui)
    {
        UIChooseMould uimould = (UIChooseMould)ui;
        uimould.SetMoulds(_mouldObjects);

        // The waiting screen stays up 0.5 s longer before HideUIWaiting runs by name.
        Invoke("HideUIWaiting", 0.5f);

        BroadcastManager.AddListener<int>((ushort)BroadcastType.StepTwoSeleteMoud, MouldOnSelete);
        BroadcastManager.AddListener((ushort)BroadcastType.UIHomeBtn, OnHomeClick);
        BroadcastManager.AddListener((ushort)BroadcastType.UILastBtn, OnLastStepClick);
        BroadcastManager.AddListener((ushort)BroadcastType.UINextBtn, OnNextStepClick);

        BroadcastManager.AddListener((ushort)BroadcastType.FillMould_End, FillEnd);
        BroadcastManager.AddListener((ushort)BroadcastType.S2_ScrollViewAnyBtnClick, OnScrollViewAnyBtnClick);
    }

    void HideUIWaiting()
    {
        UIManager.Instance.CloseUI(EUITYPE.Waiting);

        UIManager.Instance.OpenUI(EUITYPE.Guide, UIGuideAppeared);
    }

    /// <summary>
    /// Configures guide entries 0, 1, 2 and 4; the callbacks on entries 1 and 2 set the index to
    /// each other, so those two prompts alternate, and entry 2 is given no clip.
    /// </summary>
    void UIGuideAppeared(UIBase uibase)
    {
        UIGuide gui = uibase as UIGuide;

        #region 步骤引导信息配置
        gui.SetGuideInfo(EStep, 0, _guideAuido[0], null);
        gui.SetGuideInfo(EStep, 1, _guideAuido[1]
            , (clip) =>
            {
                CurrentGuideIndex = 2;
            });

        gui.SetGuideInfo(EStep, 2
            , (clip) =>
            {
                CurrentGuideIndex = 1;
            });

        gui.SetGuideInfo(EStep, 4, _guideAuido[2], null);

        #endregion

        // Starts at entry 0, then the timer raises the index to 1 after the delay unless it has
        // already moved past 0.
        CurrentGuideIndex = 0;
        float time = gui.GetNextGuideCD(EStep, 0);
        nextGuideCD = time;
        TransNextGuide(time);
    }
    /// <summary>
    /// Stops any running timer first, so at most one is pending.
    /// </summary>
    void TransNextGuide(float time)
    {
        if (co_TransNextGuide != null) StopCoroutine(co_TransNextGuide);
        co_TransNextGuide = StartCoroutine(TransNextGuide_co(time));
    }
    Coroutine co_TransNextGuide;
    IEnumerator TransNextGuide_co(float time)
    {
        yield return new WaitForSeconds(time);
        if (CurrentGuideIndex < 1) CurrentGuideIndex = 1;
    }

    /// <summary>
    /// Cancels the pending Finish so the delayed call cannot switch steps after leaving for the
    /// title.
    /// </summary>
    void OnHomeClick()
    {
        if (_switchStepAble)
        {
            _switchStepAble = false;
            CancelInvoke("Finish");
            _mainCake.AbandonMould();
            BroadcastManager.Broadcast((ushort)BroadcastType.StepChange, EGAMESTEP.Steptitle);

            //友盟统计（点击游戏内home）
            UmengHandle.Instance.Event(UmengEvent.game_home);

        }
    }
    /// <summary>
    /// While filling, going back returns to the choosing view and restarts the guide instead of
    /// leaving the step; clearing isComplete turns any pending Finish into a no-op.
    /// </summary>
    void OnLastStepClick()
    {
        if (_hadFillMould)
        {
            if (_doneEffect)
            {
                _doneEffect.SetActive(false);
            }
            isComplete = false;
            QuiteFillMould();
            CurrentGuideIndex = 0;
            TransNextGuide(nextGuideCD);
        }
        else if (_switchStepAble)
        {
            _switchStepAble = false;
            BroadcastManager.Broadcast((ushort)BroadcastType.StepChange, EGAMESTEP.Step1);

            //友盟统计（从第三步回到第一步）
            UmengHandle.Instance.Event(UmengEvent.game_back, "1");
        }
    }
    /// <summary>
    /// First press enters filling; a later press calls Finish, which proceeds only after FillEnd
    /// has set isComplete.
    /// </summary>
    void OnNextStepClick()
    {
        if (_hadFillMould)
        {
            Finish();
        }
        else
        {
            BeginFillMould();
        }
    }

    /// <summary>
    /// Any scroll view button stops the guide timer; if the guide is still at entry 2 or below, it
    /// is cancelled and moved to entry 6.
    /// </summary>
    void OnScrollViewAnyBtnClick()
    {
        //友盟统计（点击ScrollView按钮）
        UmengHandle.Instance.Event(UmengEvent.game_3_button);

        if (co_TransNextGuide != null) StopCoroutine(co_TransNextGuide);
        if (CurrentGuideIndex <= 2)
        {
            CancelGuide();
            CurrentGuideIndex = 6;
        }
    }

    /// <summary>
    /// The motion component the player is holding, locked from click to touch up.
    /// </summary>
    MotionComponent _currentMotion;
    /// <summary>
    /// Only the first component touched is accepted; a click on another component while one is held
    /// is ignored.
    /// </summary>
    public override void OnClick(Vector2 clickPos)
    {
        Vector3 hitPos = Vector3.zero;
        Transform hitTrans = RayHitTransform(clickPos, ref hitPos);
        if (hitTrans != null)
        {
            MotionComponent component = hitTrans.GetComponent<MotionComponent>();
            if (component != null)
            {
                if (_currentMotion == null || _currentMotion == component)
                {
                    _currentMotion = component;
                    component.OnClick(clickPos);
                    CancelGuide();
                }
            }
        }
    }
    public override void OnPress(Vector2 clickPos)
    {
        if (_currentMotion != null) _currentMotion.OnPress(clickPos);
    }
    public override void OnTouchUp(Vector2 clickPos)
    {
        if (_currentMotion != null)
        {
            _currentMotion.OnUp(clickPos);
            // The exact type check keeps an IngredientMotionComponent locked after release, so
            // later clicks reach only it, while subclasses are released.
            if (_currentMotion.GetType() != typeof(IngredientMotionComponent))
                _currentMotion = null;

        }
    }
}
