/*
 * Runs the cake-brushing step. Prepare starts loading the jam/brush, cake, character and sound
 * assets, then waits until every load callback has lowered _needLoadResCount. BeginStep then shows
 * the waiting screen, or skips it, and UIWaitingAppeared places the character, camera, cake and
 * brush at scene anchors, opens the BrushCake UI and subscribes to its broadcasts. Picking a jam
 * colors the brush, and clicking a MotionComponent with a colored brush starts an animation whose
 * ChangeColor and ClickColorEnd broadcasts recolor the cake and release the click lock. QuitStep
 * undoes the subscriptions, timers, coroutines, clips and spawned objects.
 */
using UnityEngine;
using System.Collections;
using UnityFramework;
using DG.Tweening;

public class BrushCakeStep : GameStepBase
{
    /// <summary>
    /// Keys for the two guide clips. UIGuideAppeared reads _guideAuido[0] and [1], so this list
    /// needs at least two entries.
    /// </summary>
    private static string[] guideNames = new string[] { "s4_g1", "s4_g2" };
    private const string _soundAudioName = "s4_s";
    /// <summary>
    /// Number of clips named _soundAudioName plus 0, 1, and so on. OnClick plays _soundAudio[0], so
    /// this must stay at least 1.
    /// </summary>
    private const int _soundCount = 1;

    private AudioClip[] _guideAuido = null;
    private AudioClip[] _jamsNameAudio = null;
    private AudioClip[] _soundAudio = null;

    //Archors
    public static StepScreenArchor GameScreen3;

    //GameObject
    private JamGameObject[] _Jams = null;
    private CakeGameObject _cakeGob = null;
    private BrushGameObject _brush = null;
    private CharacterCameObject _maoxiaoshuai = null;

    private AssetItem _jamAsset = null;
    private AssetItem _soundAsset = null;

    /// <summary>
    /// Pending timed switch from guide 0 to guide 1. It is stopped when a jam or scroll button is
    /// clicked, so the guide does not jump back afterwards.
    /// </summary>
    private Coroutine co_TransNextGuide = null;
    private EGAMESTEP _lastStep;
    /// <summary>
    /// Prefix for jam name clips, which are numbered from 1. For example, the third jam (index 2)
    /// uses key "s4_n0_3".
    /// </summary>
    private string _jamsSoundHead = "s4_n0_";

    /// <summary>
    /// Set once a jam has been picked. It suppresses the opening guide and the timed advance to
    /// guide 1.
    /// </summary>
    private bool isClickBrush = false;

    /// <summary>
    /// Only a return from BakeCake shows the waiting screen first. Otherwise setup runs at once
    /// with a null UIBase, which UIWaitingAppeared never reads.
    /// </summary>
    public void BeginStep(Cake cake, EGAMESTEP lastStep)
    {
        // base.BeginStep runs the base class's version rather than this class's override, so the
        // Waiting UI is not opened a second time.
        base.BeginStep(cake);
        _lastStep = lastStep;
        isClickBrush = false;
        if (lastStep == EGAMESTEP.BakeCake)//烘烤回来，显示加载界面
        {
            UIManager.Instance.OpenUI(EUITYPE.Waiting, (uibase) =>
            {
                UIWaitingAppeared(uibase);
            });
        } else
        {
            UIWaitingAppeared(null);
        }
    }

    //打开Step界面
    public override void BeginStep(Cake cake)
    {
        base.BeginStep(cake);
        isClickBrush = false;
        UIManager.Instance.OpenUI(EUITYPE.Waiting, (uibase) =>
        {
            UIWaitingAppeared(uibase);
        });
    }

    //关闭Step界面
    public override void QuitStep()
    {
        base.QuitStep();
        isClickBrush = false;
        // Cancels pending HideUIWaiting and CharDispear invokes so they cannot run after the
        // objects below are destroyed.
        CancelInvoke();
        StopAllCoroutines();
        UIManager.Instance.CloseUI(EUITYPE.BrushCake);
        // Each removal pairs with an AddListener in UIWaitingAppeared.
        BroadcastManager.RemoveListener<int>((ushort)EBroadCastType.BrushCrem_Jam, OnJamClick);
        BroadcastManager.RemoveListener((ushort)EBroadCastType.BrushCrem_Home, OnHomeClick);
        BroadcastManager.RemoveListener((ushort)EBroadCastType.BrushCrem_LastStep, OnLastStepClick);
        BroadcastManager.RemoveListener((ushort)EBroadCastType.BrushCrem_NextStep, OnNextStepClick);
        BroadcastManager.RemoveListener((ushort)EBroadCastType.BrushCrem_ClickColorEnd, ListenerBrushEnd);
        BroadcastManager.RemoveListener((ushort)EBroadCastType.BrushCrem_ChangeColor, ListenerChangeColor);
        BroadcastManager.RemoveListener((ushort)EBroadCastType.ClickScrollViewButton, OnScrollViewAnyBtnClick);
        _guideAuido = null;

        if (co_TransNextGuide != null)
            StopCoroutine(co_TransNextGuide);

        if (DelayPlaySound_co != null)
            StopCoroutine(DelayPlaySound_co);

        //Audio
        if (_jamsNameAudio != null)        
            for (int i = 0; i < _jamsNameAudio.Length; ++i)
                _jamsNameAudio[i].UnloadAudioData();        
        // Only the clips' audio data is unloaded here. ReleaseAsset unloads _soundAsset itself.
        _jamsNameAudio = null;

        if (_soundAudio != null)
            for (int i = 0; i < _soundAudio.Length; ++i)
                _soundAudio[i].UnloadAudioData();
        _soundAudio = null;

        //GameObject
        for (int i = 0; i < _Jams.Length; ++i)
            Destroy(_Jams[i].gameObject);
        // Jams and brush are nulled so the next Prepare recreates them. _cakeGob is kept because
        // Finish hands it to _mainCake.
        _Jams = null;
        Destroy(_brush.gameObject);
        Destroy(_maoxiaoshuai.gameObject);
        _brush = null;
    }

    /// <summary>
    /// Starts only the loads that are still needed, then polls each fixed update. Each load
    /// callback decrements _needLoadResCount only on success.
    /// </summary>
    public override IEnumerator Prepare(object customPar = null)
    {
        //找到场景节点
        GameScreen3 = GameManager.Instance.GameScreen3;
        // Only logs here; UIWaitingAppeared still dereferences GameScreen3.
        if (GameScreen3 == null)
        {
            Debug.LogError(StepName + "获取场景失败");
        }

        //果酱与刷子资源
        if (_Jams == null || _brush == null)
        {
            if (_jamAsset == null)
            {
                // Name order is the "jam" prefab, then every JamTextureNames texture, then
                // "brush". LoadJamAssetDone looks each one up by name.
                var names = new System.Collections.Generic.List<string>(JamGameObject.JamTextureNames);
                names.Insert(0, "jam");
                names.Add("brush");
                // The item is built once and cached in _jamAsset for later entries.
                _jamAsset = new AssetItem("gameobject/step5", names.ToArray()).SetHotUpdate(true).SetFinishCallBack(LoadJamAssetDone);
            }
            LoadAssetIfNeed(_jamAsset);
        }

        //蛋糕资源
        string strCakeId = GameManager.Instance.MainCake.MouldId;
        // An empty MouldId skips the cake load, and UIWaitingAppeared then logs the missing mould.
        // For example, MouldId "3" loads bundle "cake/cake3" with asset "cake3".
        if (!string.IsNullOrEmpty(strCakeId))
        {
            strCakeId = "cake" + strCakeId;
            AssetItem cakeAsset = new AssetItem("cake/" + strCakeId, new string[] { strCakeId }).SetHotUpdate(true).SetFinishCallBack(LoadCakeDone);
            LoadAssetIfNeed(cakeAsset);
        }

        //猫小帅
        if (_maoxiaoshuai == null)
        {
            AssetItem magxixuai = new AssetItem("char/maoxiaoshuai", new string[] { "maoxiaoshuai" }).SetHotUpdate(true).SetFinishCallBack(LoadCharDone);
            LoadAssetIfNeed(magxixuai);
        }

        //向导音频
        if (_guideAuido == null || _jamsNameAudio == null)
        {
            if (_soundAsset == null)
            {
                // The key list holds both guide keys, one "s4_n0_N" key per jam (N from 1), then
                // "s4_s0" up to _soundCount. LoadSoundAssetDone reads back these same keys.
                var names = new System.Collections.Generic.List<string>();
                names.AddRange(guideNames);
                for (int i = 0; i < JamGameObject.JamTextureNames.Length; ++i)
                    names.Add(string.Format(_jamsSoundHead + (i + 1).ToString(), 0));
                for (int i = 0; i < _soundCount; ++i)
                    names.Add(_soundAudioName + i.ToString());
                _soundAsset = new AssetItem("sound/step4", names.ToArray()).SetHotUpdate(true).SetFinishCallBack(LoadSoundAssetDone);
            }
            LoadAssetIfNeed(_soundAsset);
        }

        //加载界面
        UIManager.Instance.LoadUI(EUITYPE.BrushCake);

        while (_needLoadResCount > 0)
            yield return new WaitForFixedUpdate();

        yield return null;
    }

    public override void ReleaseAsset()
    {
        // Only the sound item is unloaded here; the cake and character items are unloaded inside
        // their own callbacks.
        ResourcesManager.Instance.UnLoad(_soundAsset);
        base.ReleaseAsset();
    }

    //切换Step
    public override void Finish()
    {
        // The _switchStepAble flag lets only one of Finish, OnHomeClick or OnLastStepClick run per
        // entry.
        if (_switchStepAble == true)
        {
            _switchStepAble = false;
            base.Finish();
            // Hands the brushed cake object to the main cake so it carries on past this step.
            _mainCake.SetCakeGameObject(_cakeGob);
            BroadcastManager.Broadcast((ushort)EBroadCastType.GameStepChange, EGAMESTEP.BrushCake);
            // Reports the selected jam 1-based; for example, _seletedIndex 2 becomes "3".
            string pages = (_seletedIndex + 1).ToString();
            UmengHandle.Instance.Event(UmengEvent.game_6_liquid, pages);
        }
    }

    //Listeners
    private int _seletedIndex;
    /// <summary>
    /// Non-null while a brush animation runs. It blocks jam changes in OnJamClick and new clicks in
    /// OnClick until ListenerBrushEnd clears it.
    /// </summary>
    private MotionComponent _currentMotion = null;
    /// <summary>
    /// The index from the UI is 0-based. The brush color is index + 1 because 0 is the plain brush
    /// set by BrushInit; for example, jam 0 gives color 1, the same number SetJamColor gave that
    /// jam.
    /// </summary>
    private void OnJamClick(int index)
    {
        if (_currentMotion == null)
        {
            _seletedIndex = index;
            _brush.SetBrushColorIndex(index + 1);            
            AudioManager.Instance.PlaySound(_jamsNameAudio[index]);
            CurrentGuideIndex = 3;
            if (co_TransNextGuide != null)
                StopCoroutine(co_TransNextGuide);
            isClickBrush = true;
        }
    }

    private Coroutine DelayPlaySound_co = null;
    /// <summary>
    /// Waits the given seconds and then plays the clip. OnClick keeps only one pending call at a
    /// time.
    /// </summary>
    IEnumerator DelayPlaySound(AudioClip ac, float time)
    {
        yield return new WaitForSeconds(time);
        AudioManager.Instance.PlaySound(ac);
    }

    //Assets
    private void LoadJamAssetDone(AssetItem item)
    {
        // On failure nothing is logged and the count is not lowered.
        if (item.AssetStage == EASSETSTAGE.success)
        {
            if (_Jams == null)
            {
                // The prefab is instantiated once as a template, cloned once per jam texture, and
                // then destroyed.
                GameObject _jamPrefab = Instantiate(item.AssetObjectDic["jam"]) as GameObject;
                _Jams = new JamGameObject[JamGameObject.JamTextureNames.Length];

                for (int i = 0; i < JamGameObject.JamTextureNames.Length; ++i)
                {
                    var jamTexture = item.AssetObjectDic[JamGameObject.JamTextureNames[i]] as Texture;
                    GameObject jam = GameObject.Instantiate(_jamPrefab);
                    GameObjectTool.ReplaceNameWithoutClone(jam);
                    jam.transform.SetParent(transform);
                    JamGameObject jamGameObj = jam.GetComponent<JamGameObject>();
                    // Jams are numbered 1 to N so that 0 stays free for the uncolored brush.
                    jamGameObj.SetJamColor(i + 1, jamTexture);
                    _Jams[i] = jamGameObj;
                    jam.SetActive(false);
                }

                Destroy(_jamPrefab);
            }
                        
            if (_brush == null)
            {
                GameObject go = Instantiate(item.AssetObjectDic["brush"]) as GameObject;
                GameObjectTool.ReplaceNameWithoutClone(go);
                go.transform.SetParent(transform);
                _brush = go.GetComponent<BrushGameObject>();
                _brush.gameObject.SetActive(false);
            }
            
            // A single decrement covers jams and brush because both come from one asset item.
            _needLoadResCount--;
        }
    }

    private void LoadCakeDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.success)
        {
            // Replaces any cake object left from an earlier Prepare.
            if (_cakeGob != null)
            {
                Destroy(_cakeGob.gameObject);
                _cakeGob = null;
            }
            // The first entry of AssetNameList is the cake prefab's name.
            GameObject cakeGo = Instantiate(item.AssetObjectDic[item.AssetNameList[0]]) as GameObject;
            GameObjectTool.ReplaceNameWithoutClone(cakeGo);
            cakeGo.transform.SetParent(transform);
            _cakeGob = cakeGo.GetComponent<CakeGameObject>();
            _cakeGob.gameObject.SetActive(false);
            _needLoadResCount--;
            // The item is unloaded right after instantiation.
            ResourcesManager.Instance.UnLoad(item);
        }
        else
        {
            Debug.LogError(StepName + "加载资源失败");
        }
    }

    private void LoadCharDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.success)
        {
            if (_maoxiaoshuai == null)
            {
                GameObject maoxiaoshuai = Instantiate(item.AssetObjectDic["maoxiaoshuai"]) as GameObject;
                GameObjectTool.ReplaceNameWithoutClone(maoxiaoshuai);
                maoxiaoshuai.transform.SetParent(transform);
                _maoxiaoshuai = maoxiaoshuai.GetComponent<CharacterCameObject>();
                maoxiaoshuai.SetActive(false);
            }
            _needLoadResCount--;
            ResourcesManager.Instance.UnLoad(item);
        }
        else
        {
            Debug.LogError(StepName + "加载资源失败");
        }
    }

    //Methods
    private void UIWaitingAppeared(UIBase uibase)
    {
        GameScreen3.gameObject.SetActive(true);
        // Anchors are looked up by name in ArchorDic and cast to Transform.
        var maoxiaoshuai_Archor = (Transform)GameScreen3.ArchorDic["Step5_Maoxiaoshuai_Archor"];
        _maoxiaoshuai.transform.position = maoxiaoshuai_Archor.position;
        _maoxiaoshuai.transform.localScale = new Vector3(0.35f, 0.35f, 0.35f);
        _maoxiaoshuai.transform.rotation = maoxiaoshuai_Archor.rotation;

        // The main camera copies the position, rotation and field of view of the anchor's camera.
        var Camera = (Transform)GameScreen3.ArchorDic["Step5_Camera"];
        var BCamera = Camera.GetComponent<Camera>();
        GameManager.Instance.MainCamera.transform.position = Camera.transform.position;
        GameManager.Instance.MainCamera.transform.rotation = Camera.transform.rotation;
        GameManager.Instance.MainCamera.fieldOfView = BCamera.fieldOfView;

        if (_cakeGob != null)
        {
            _mainCake.SetCakeGameObject(_cakeGob);
            _cakeGob.gameObject.SetActive(true);
            _cakeGob.BrushCakeState();
            var cakeArchor = (Transform)GameScreen3.ArchorDic["CakeArchor"];
            _cakeGob.transform.position = cakeArchor.position;
            _cakeGob.transform.rotation = cakeArchor.rotation;
            // The cake starts at brush index 0, matching the uncolored brush.
            _cakeGob.SetBrushCakeIndex(0);
        }
        else
        {
            Debug.LogError("未指定模具ID");
        }

        var brush_Archor = (Transform)GameScreen3.ArchorDic["BrushArchor"];
        _brush.gameObject.SetActive(true);
        _brush.transform.position = brush_Archor.position;
        // BrushInit resets ColorIndex to 0, so OnClick ignores clicks until a jam is picked.
        _brush.BrushInit();

        UIManager.Instance.OpenUI(EUITYPE.BrushCake, UIBrushCakeAppeared);

        BroadcastManager.AddListener<int>((ushort)EBroadCastType.BrushCrem_Jam, OnJamClick);
        BroadcastManager.AddListener((ushort)EBroadCastType.BrushCrem_Home, OnHomeClick);
        BroadcastManager.AddListener((ushort)EBroadCastType.BrushCrem_LastStep, OnLastStepClick);
        BroadcastManager.AddListener((ushort)EBroadCastType.BrushCrem_NextStep, OnNextStepClick);
        BroadcastManager.AddListener((ushort)EBroadCastType.BrushCrem_ClickColorEnd, ListenerBrushEnd);
        BroadcastManager.AddListener((ushort)EBroadCastType.BrushCrem_ChangeColor, ListenerChangeColor);
        BroadcastManager.AddListener((ushort)EBroadCastType.ClickScrollViewButton, OnScrollViewAnyBtnClick);
    }

    private void LoadSoundAssetDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.success)
        {
            // Each array is filled only while null and is kept until QuitStep clears it.
            if (_guideAuido == null)
            {
                _guideAuido = new AudioClip[guideNames.Length];
                for (int i = 0; i < _guideAuido.Length; ++i)
                {
                    var ac = item.AssetObjectDic[guideNames[i]] as AudioClip;
                    _guideAuido[i] = ac;
                }
            }

            if (_jamsNameAudio == null)
            {
                _jamsNameAudio = new AudioClip[JamGameObject.JamTextureNames.Length];
                for (int i = 0; i < _jamsNameAudio.Length; ++i)
                {                    
                    var ac = item.AssetObjectDic[_jamsSoundHead + (i + 1).ToString()] as AudioClip;
                    _jamsNameAudio[i] = ac;
                }
            }

            if (_soundAudio == null)
            {
                _soundAudio = new AudioClip[_soundCount];
                for (int i = 0; i < _soundCount; ++i)
                {
                    var ac = item.AssetObjectDic[_soundAudioName + i.ToString()] as AudioClip;
                    _soundAudio[i] = ac;
                }
            }

            // A single decrement covers all clips from the one sound item.
            _needLoadResCount--;
        }
        else
        {
            Debug.LogError(StepName + " 加载音频资源失败");
        }
    }

    private void UIBrushCakeAppeared(UIBase uibase)
    {
        var ui = uibase as UIBrushCake;
        ui.SetJams(_Jams);
        // Passes the jams to the UI, then closes the waiting screen one second later.
        Invoke("HideUIWaiting", 1f);
    }

    /// <summary>
    /// The waiting screen closes, the character appears and moves away three seconds later via
    /// CharDispear, and the guide opens.
    /// </summary>
    private void HideUIWaiting()
    {
        UIManager.Instance.CloseUI(EUITYPE.Waiting);
        Invoke("CharDispear", 3f);
        _maoxiaoshuai.gameObject.SetActive(true);
        UIManager.Instance.OpenUI(EUITYPE.Guide, (uibase) =>
        {
            UIGuideAppeared(uibase);
        });
    }

    private void UIGuideAppeared(UIBase uibase)
    {
        UIGuide ui = uibase as UIGuide;
        // Entry 0 plays clip 0. Entries 1 and 2 get callbacks that set CurrentGuideIndex to each
        // other's number, 2 and 1.
        ui.SetGuideInfo(EStep, 0, _guideAuido[0]);
        ui.SetGuideInfo(EStep, 1, _guideAuido[1], (ac) => { CurrentGuideIndex = 2; });
        ui.SetGuideInfo(EStep, 2, (ac) => { CurrentGuideIndex = 1; });

        // The guide opens about a second after the UI does, so a jam may already have been picked;
        // in that case the intro is skipped.
        if (!isClickBrush)
        {
            CurrentGuideIndex = 0;
            _maoxiaoshuai.PlayAnimation(ECHARANIMATION.BeginTalk1);
            float time = ui.GetNextGuideCD(EStep, 0);
            TransNextGuide(time);
        }
    }

    /// <summary>
    /// Restarts the timer so at most one switch is pending.
    /// </summary>
    private void TransNextGuide(float time)
    {
        if (co_TransNextGuide != null)
            StopCoroutine(co_TransNextGuide);
        co_TransNextGuide = StartCoroutine(TransNextGuide_co(time));
    }
    IEnumerator TransNextGuide_co(float time)
    {
        yield return new WaitForSeconds(time);
        // Checked again because a jam may have been picked during the wait.
        if(!isClickBrush)
            CurrentGuideIndex = 1;
    }    

    public override void OnClick(Vector2 clickPos)
    {
        Vector3 hitWorldPos = Vector3.zero;
        Transform hitTransform = RayHitTransform(clickPos, ref hitWorldPos);
        if (hitTransform != null)
        {
            MotionComponent motionComp = hitTransform.GetComponent<MotionComponent>();
            // A click acts only if the hit object has a MotionComponent, no animation is running,
            // and the brush has a jam color (nonzero).
            if (motionComp != null && _currentMotion == null && _brush.ColorIndex != 0)
            {
                _currentMotion = motionComp;
                motionComp.OnClick(clickPos);
                
                CancelGuide();
                BroadcastManager.Broadcast((ushort)EBroadCastType.WhenClickBrushCrem, true);
                
                if (DelayPlaySound_co != null)
                    StopCoroutine(DelayPlaySound_co);
                // The brushing sound plays one second after the click; a new click cancels any
                // pending play first.
                DelayPlaySound_co = StartCoroutine(DelayPlaySound(_soundAudio[0], 1f));
            }
        }
    }

    /// <summary>
    /// Raised mid-animation by BrushMotionComponent, so the cake's brush index follows the brush
    /// color.
    /// </summary>
    private void ListenerChangeColor()
    {
        _cakeGob.SetBrushCakeIndex(_brush.ColorIndex);
    }

    /// <summary>
    /// Raised when the brush animation ends. It clears the click lock and sets guide 4.
    /// </summary>
    private void ListenerBrushEnd()
    {
        _currentMotion = null;
        BroadcastManager.Broadcast((ushort)EBroadCastType.BrushCakeEnd);
        BroadcastManager.Broadcast((ushort)EBroadCastType.WhenClickBrushCrem, false);
        CurrentGuideIndex = 4;
    }

    private void CharDispear()
    {
        // A relative DOTween move by (-15, 15, -15) over 1.5 seconds.
        _maoxiaoshuai.transform.DOBlendableMoveBy(new Vector3(-15, 15, -15), 1.5f);
    }

    //Listeners
    private void OnHomeClick()
    {
        if (_switchStepAble == true)
        {
            _switchStepAble = false;
            // Home and back discard the cake, unlike Finish.
            _mainCake.AbandonCake();
            BroadcastManager.Broadcast((ushort)EBroadCastType.GameStepChange, EGAMESTEP.Home);
            UmengHandle.Instance.Event(UmengEvent.game_home);
        }
    }

    private void OnLastStepClick()
    {
        if (_switchStepAble == true)
        {
            _switchStepAble = false;
            _mainCake.AbandonCake();
            BroadcastManager.Broadcast((ushort)EBroadCastType.GameStepChange, EGAMESTEP.MakingFod);
            UmengHandle.Instance.Event(UmengEvent.game_back, "2");
        }
    }

    private void OnNextStepClick()
    {
        Finish();
    }

    private void OnScrollViewAnyBtnClick()
    {
        if (co_TransNextGuide != null)
            StopCoroutine(co_TransNextGuide);
        // Only guide indices 0 to 2, the intro prompts, are replaced by guide 5. Later guides are
        // left unchanged.
        if (CurrentGuideIndex <= 2)
        {
            CancelGuide();
            CurrentGuideIndex = 5;
        }
        UmengHandle.Instance.Event(UmengEvent.game_6_button);
    }
}
