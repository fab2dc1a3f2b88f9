/*
 * Runs the cake-decorating step. Prepare loads the decoration prefabs, the cake, a character, a
 * finish effect and the sounds through AssetItem callbacks. Each successful callback lowers
 * _needLoadResCount, and Prepare yields until that count reaches zero. BeginStep then places the
 * camera, cake and character at named anchors from StepScreenArchor, opens the decorating UI and
 * subscribes to update and broadcast events, which QuitStep removes before destroying the
 * instances. Selecting a decoration builds a VectorData of pulsing dotted circles at the cake's
 * decorate anchors, projected to screen space, and releasing the touch plants the dragged object
 * at the nearest anchor within the cake's adsorb distance. Confirming plays an effect; three
 * seconds later Finish has FixPNG render a copy of the cake through CameraRender, save it as a PNG
 * and broadcast the next step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;


// <summary>
// 第七步骤：装饰蛋糕
// </summary>
public class PlantDecorateStep : GameStepBase
{

    /// <summary>
    /// Static, and assigned in Prepare from GameManager; BeginStep and ReleaseAsset read it, so
    /// Prepare must run before either of them.
    /// </summary>
    public static StepScreenArchor GameScreen3;

    /// <summary>
    /// Guide clip names; LoadSoundAssetDone sizes _guideAuido by this array, and UIGuideAppeared
    /// reads index 0.
    /// </summary>
    private static string[] guideNames = new string[] { "s7_g1" };
    /// <summary>
    /// Prefix for the per-decoration name clips, with suffixes 1 to
    /// DecorateGameObject.DecorateCount, so decoration index i maps to this prefix plus (i + 1).
    /// </summary>
    private string _decorateSoundHead = "s7_n0_";

    private DecorateGameObject[] _decorateObjs;
    private CakeGameObject _cakeGob;
    /// <summary>
    /// -1 means no decoration is being dragged; OnDecorateSelete sets it and OnTouchUp resets it
    /// after planting or discarding.
    /// </summary>
    private int _seletedIndex = -1;
    private Texture _dotTexture;
    private VectorData _decVectorData;
    /// <summary>
    /// Screen-space anchor points filled by CreateVectorLine and searched by DecoratePlane; the
    /// live VectorData holds a reference to this same list.
    /// </summary>
    private List<Vector2> _screenPos;

    private GameObject _takePhotoObj;
    private GameObject _doneEffect;

    private UIPlantDecorate _UIPlantDec;
    private CharacterCameObject _maoxiaomei;

    private AudioClip[] _guideAuido;
    private AudioClip[] _decorateNameAudio;
    private AudioClip[] _soundAuido;

    private AssetItem _stepAsset;
    private AssetItem _soundAsset;

    /// <summary>
    /// Gates Finish: only OnNextStepClick sets it true, while home and back clear it.
    /// </summary>
    private bool isComplete = false;
    /// <summary>
    /// Unlike _seletedIndex, this is not reset on touch-up, so the last chosen decoration can still
    /// be reported when the step completes.
    /// </summary>
    private int selectindex = 0;

    public override void BeginStep(Cake cake)
    {
        base.BeginStep(cake);

        // Clears any selection left over from an earlier run of this step.
        _seletedIndex = -1;

        GameScreen3.gameObject.SetActive(true);

        isComplete = false;

        // The anchor camera serves only as a template: its pose and field of view are copied onto
        // the main camera, which does the rendering.
        Transform stepCameraArchor = GameScreen3.ArchorDic["Step7_Camera"] as Transform;
        Camera stepCamera = stepCameraArchor.GetComponent<Camera>();

        var cam = GameManager.Instance.MainCamera;
        var tra = cam.transform;
        tra.position = stepCameraArchor.transform.position;
        tra.rotation = stepCameraArchor.transform.rotation;
        GameManager.Instance.MainCamera.fieldOfView = stepCamera.fieldOfView;

        // _cakeGob is set in Prepare, either taken from the main cake or created by LoadCakeDone;
        // it is null here when neither source produced one.
        if (_cakeGob != null)
        {
            _mainCake.SetCakeGameObject(_cakeGob);
            _cakeGob.gameObject.SetActive(true);
            Transform cakeArchor = GameScreen3.ArchorDic["CakeArchor"] as Transform;
            _cakeGob.transform.position = cakeArchor.position;
            _cakeGob.transform.rotation = cakeArchor.rotation;
        }
        else
        {
            UnityEngine.Debug.LogError("未指定模具ID");
        }

        _maoxiaomei.gameObject.SetActive(true);
        _maoxiaomei.PlayAnimation(ECHARANIMATION.ScreenDec_Idle);
        Transform decArchor = GameScreen3.ArchorDic["Step8_DecArchor"] as Transform;
        _maoxiaomei.transform.position = decArchor.position;
        _maoxiaomei.transform.rotation = decArchor.rotation;
        _maoxiaomei.transform.localScale = new Vector3(0.36f, 0.36f, 0.36f);
        // The effect is positioned here but stays inactive until OnNextStepClick enables it.
        if (_doneEffect != null)
        {
            Transform doneEffectArchor = GameScreen3.ArchorDic["Step7_EffectArchor"] as Transform;
            _doneEffect.transform.position = doneEffectArchor.transform.position;
            _doneEffect.transform.rotation = doneEffectArchor.transform.rotation;

        }

        // OnUIOpend runs once the UI is ready and hands it _decorateObjs, so the decoration
        // prefabs must already be instantiated.
        UIManager.Instance.OpenUI(EUITYPE.PlantDecorate, OnUIOpend);
        // Every subscription made here is removed in QuitStep, which also destroys the objects
        // these handlers use.
        CoroutineManager.Instance.onUpdate += OnUpdate;
        BroadcastManager.AddListener(EVENT.FIRST_CLICK, OnHomeClick);
        BroadcastManager.AddListener(EVENT.SECOND_CLICK, OnLastStepClick);
        BroadcastManager.AddListener(EVENT.THIS_CLICK, OnNextStepClick);
        BroadcastManager.AddListener<int>(EVENT.SELETED_DEC_FRUIT, OnDecorateSelete);
    }

    public override void QuitStep()
    {
        base.QuitStep();
        CoroutineManager.Instance.onUpdate -= OnUpdate;
        UIManager.Instance.CloseUI(EUITYPE.PlantDecorate, null);

        BroadcastManager.RemoveListener(EVENT.FIRST_CLICK, OnHomeClick);
        BroadcastManager.RemoveListener(EVENT.SECOND_CLICK, OnLastStepClick);
        BroadcastManager.RemoveListener(EVENT.THIS_CLICK, OnNextStepClick);
        BroadcastManager.RemoveListener<int>(EVENT.SELETED_DEC_FRUIT, OnDecorateSelete);

        // _decorateObjs must be non-null here; the instances are destroyed and the array dropped
        // so the next Prepare instantiates them again.
        for (int i = 0; i < _decorateObjs.Length; i++)
            Destroy(_decorateObjs[i].gameObject);

        _decorateObjs = null;

        _guideAuido = null;

        // Clip data is unloaded before the references are dropped; the null arrays make the next
        // Prepare pass the sound asset through LoadAssetIfNeed again.
        if (_decorateNameAudio != null)
            for (int i = 0; i < _decorateNameAudio.Length; i++)
                _decorateNameAudio[i].UnloadAudioData();
        _decorateNameAudio = null;

        // The cake is only forgotten, not destroyed, because BeginStep and Finish hand it to
        // _mainCake.
        _cakeGob = null;
        _dotTexture = null;

        _decVectorData = null;
        // Clearing this list also empties the anchors of any live VectorData, since both refer to
        // the same list.
        if (_screenPos != null)
            _screenPos.Clear();

        GameObject.Destroy(_maoxiaomei.gameObject);
        GameObject.Destroy(_doneEffect);
        GameObject.Destroy(_takePhotoObj);

        if (_soundAuido != null)
            for (int i = 0; i < _soundAuido.Length; i++)
                _soundAuido[i].UnloadAudioData();
        _soundAuido = null;

    }
    // 资源准备（加载/实例化）
    public override IEnumerator Prepare(object customPar = null)
    {
        // The screen is looked up on every Prepare; a null result is only logged, and the method
        // continues.
        GameScreen3 = GameManager.Instance.GameScreen3;
        if (GameScreen3 == null)
            UnityEngine.Debug.LogError(StepName + "获取场景失败");


        if (_decorateObjs == null || _dotTexture || _takePhotoObj == null)
        {

            // The AssetItem is built once and then reused. Its names are decorate1 to decorateN
            // followed by plantLine and takePhoto, which LoadDecorateDone reads back by the same
            // keys; with a DecorateCount of 3 the list is decorate1, decorate2, decorate3,
            // plantLine, takePhoto.
            if (_stepAsset == null)
            {
                var assetNames = new List<string>();

                for (int i = 0; i < DecorateGameObject.DecorateCount; i++)
                    assetNames.Add("decorate" + (i + 1));

                assetNames.Add("plantLine");
                assetNames.Add("takePhoto");

                _stepAsset = new AssetItem("gameobject/step8", assetNames.ToArray()).SetHotUpdate().SetFinishCallBack(LoadDecorateDone);
            }

            // Each load callback lowers _needLoadResCount on success, and the wait loop at the end
            // of this method watches that count.
            LoadAssetIfNeed(_stepAsset);
        }

        // Reuses the cake built by earlier steps when there is one; otherwise a prefab named after
        // the mould id is loaded, so mould id 2 gives bundle cake/cake2 and asset cake2.
        _cakeGob = GameManager.Instance.MainCake.CakeGameObject;

        if (_cakeGob == null)
        {
            string mouldId = GameManager.Instance.MainCake.MouldId;
            if (!string.IsNullOrEmpty(mouldId))
            {
                mouldId = "cake" + mouldId;
                AssetItem cakeAsset = new AssetItem("cake/" + mouldId, mouldId).SetHotUpdate().SetFinishCallBack(LoadCakeDone);
                LoadAssetIfNeed(cakeAsset);
            }
        }
        else
        {
            _cakeGob.transform.SetParent(this.transform);
        }

        if (_maoxiaomei == null)
        {
            AssetItem maoxiaomei = new AssetItem("char/maoxiaomei", "maoxiaomei").SetHotUpdate().SetFinishCallBack(LoadCharDone);
            LoadAssetIfNeed(maoxiaomei);
        }

        if (_doneEffect == null)
        {
            AssetItem DoneEffectAss = new AssetItem("effect/done2", "done2").SetHotUpdate().SetFinishCallBack(LoadEffectDone);
            LoadAssetIfNeed(DoneEffectAss);
        }

        // Sound names go in this order: the guide clips, one clip per decoration, then the three
        // feedback sounds that _soundAuido indexes 0 to 2.
        if (_guideAuido == null || _decorateNameAudio == null)
        {
            if (_soundAsset == null)
            {
                var assetNames = new List<string>();

                assetNames.AddRange(guideNames);

                for (int i = 0; i < DecorateGameObject.DecorateCount; i++)
                    assetNames.Add(string.Format(_decorateSoundHead + (i + 1)));

                assetNames.Add("s7_s0");
                assetNames.Add("s7_s1");
                assetNames.Add("s7_s2");

                _soundAsset = new AssetItem("sound/step7", assetNames.ToArray()).SetHotUpdate().SetFinishCallBack(LoadSoundAssetDone);
            }
            LoadAssetIfNeed(_soundAsset);
        }

        // The UI is only loaded here; BeginStep opens it.
        UIManager.Instance.LoadUI(EUITYPE.PlantDecorate);

        // Polls once per fixed update. A load that fails leaves the count unchanged, so this loop
        // keeps waiting.
        while (_needLoadResCount > 0)
        {
            yield return new WaitForFixedUpdate();
        }

        yield return null;
    }

    // 释放资源（卸载/回收）
    public override void ReleaseAsset()
    {
        // Unloads only the shared step and sound bundles; the cake, character and effect items are
        // unloaded in their own callbacks right after instantiation.
        base.ReleaseAsset();
        GameScreen3.gameObject.SetActive(false);

        ResourcesManager.Instance.UnLoad(_stepAsset);
        ResourcesManager.Instance.UnLoad(_soundAsset);
    }

    // 步骤结束
    public override void Finish()
    {
        // Reached through the delayed Invoke in OnNextStepClick, and does nothing unless
        // isComplete is set.
        if (isComplete)
        {
            base.Finish();

            // A waiting UI stays up while FixPNG renders and saves a photo of the cake;
            // TakePhotoDone then advances the game.
            UIManager.Instance.OpenUI(EUITYPE.Waiting, null);
            FixPNG.Instance.TakePhoto(_cakeGob.gameObject, TakePhotoDone);
            _mainCake.SetCakeGameObject(_cakeGob);
        }

    }

    void TakePhotoDone()
    {
        // Called by FixPNG after it has written the photo and recorded it, so step 8 starts only
        // after saving.
        BroadcastManager.Broadcast(EVENT.GAME_STEP, EGAMESTEP.STEP_8);
    }

    // --REGION--- 加载回调 ----

    void LoadDecorateDone(AssetItem item)
    {
        // Each part is created only if it is missing, so a repeated load keeps the existing
        // instances; the count is lowered once per successful callback.
        if (item.AssetStage == EASSETSTAGE.success)
        {
            if (_decorateObjs == null)
            {
                _decorateObjs = new DecorateGameObject[DecorateGameObject.DecorateCount];


                for (int i = 0; i < DecorateGameObject.DecorateCount; i++)
                {
                    string assetName = "decorate" + (i + 1);
                    // Decoration instances start inactive and parented under this step, indexed in
                    // the same order as their asset names.
                    GameObject bjs = GameObject.Instantiate(item.AssetObjectDic[assetName]) as GameObject;
                    bjs.ReplaceNameWithoutClone();
                    bjs.transform.SetParent(this.transform);

                    var decGob = bjs.GetComponent<DecorateGameObject>();
                    _decorateObjs[i] = decGob;
                    _decorateObjs[i].gameObject.SetActive(false);
                }
            }

            if (_dotTexture == null)
                _dotTexture = item.AssetObjectDic["plantLine"] as Texture;

            if (_takePhotoObj == null)
            {
                _takePhotoObj = GameObject.Instantiate(item.AssetObjectDic["takePhoto"], transform) as GameObject;
            }

            _needLoadResCount--;

        }
        else
            UnityEngine.Debug.LogError(StepName + "加载资源失败");

    }

    void LoadCakeDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.success)
        {
            // Replaces any cake already held, so only one cake instance remains under this step.
            if (_cakeGob != null)
            {
                Destroy(_cakeGob.gameObject);
                _cakeGob = null;
            }

            GameObject cakeObj = GameObject.Instantiate(item.AssetObjectDic[item.AssetNameList[0]]) as GameObject;
            cakeObj.ReplaceNameWithoutClone();
            cakeObj.transform.SetParent(this.transform);
            _cakeGob = cakeObj.GetComponent<CakeGameObject>();
            // A freshly loaded cake starts with brush and cover index 0.
            _cakeGob.SetBrushCakeIndex(0);
            _cakeGob.SetCakeCoverIndex(0);
            _cakeGob.gameObject.SetActive(false);
            _needLoadResCount--;
            // The bundle is unloaded straight after instantiation; the step keeps only the
            // instance.
            ResourcesManager.Instance.UnLoad(item);

        }
        else
            UnityEngine.Debug.LogError(StepName + "加载资源失败");

    }


    void LoadCharDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.success)
        {
            // The count is lowered only on success, before the character is instantiated.
            _needLoadResCount--;

            string charName = item.AssetNameList[0];
            GameObject charObj = GameObject.Instantiate(item.AssetObjectDic[charName], this.transform) as GameObject;

            if (charName.Equals("maoxiaomei"))
            {
                if (_maoxiaomei != null)
                    Destroy(_maoxiaomei.gameObject);
                charObj.name = "maoxiaomei";
                _maoxiaomei = charObj.GetComponent<CharacterCameObject>();

                // Builds a single MotionComponent step in code, so a tap that reaches the
                // character through OnClick plays its ScreenDec_Click state.
                StepContanier stepCon = new StepContanier();
                stepCon.StepKey = "OnClick";
                stepCon.AnimationType = "state";
                stepCon.ParamContanierList = new List<ParamContanier>();
                ParamContanier paramCon = new ParamContanier();
                paramCon.key = "name";
                paramCon.value = "ScreenDec_Click";
                stepCon.ParamContanierList.Add(paramCon);
                MotionComponent motion = _maoxiaomei.gameObject.AddComponent<MotionComponent>();
                motion.StepContainerLists = new List<StepContanier>();
                motion.StepContainerLists.Add(stepCon);

            }

            ResourcesManager.Instance.UnLoad(item);
            // Kept inactive until BeginStep shows and positions it.
            charObj.SetActive(false);
        }

    }

    void LoadEffectDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.success)
        {
            // Replaces any existing effect instance; a failed load is logged as a plain message
            // rather than an error.
            if (_doneEffect != null)
                Destroy(_doneEffect);
            _doneEffect = GameObject.Instantiate(item.AssetObjectDic["done2"], transform) as GameObject;
            _doneEffect.SetActive(false);
            _doneEffect.ReplaceNameWithoutClone();
            _needLoadResCount--;
            ResourcesManager.Instance.UnLoad(item);
        }
        else
            UnityEngine.Debug.Log(StepName + "加载资源失败");
    }

    /// <summary>
    /// Opens the guide UI only after the decorate UI, and the guide needs _guideAuido[0], so the
    /// sounds must already be loaded.
    /// </summary>
    void OnUIOpend(UIBase uibase)
    {
        _UIPlantDec = uibase as UIPlantDecorate;
        _UIPlantDec.SetMesh(_decorateObjs);


        UIManager.Instance.OpenUI(EUITYPE.Guide, UIGuideAppeared);
    }

    void UIGuideAppeared(UIBase uibase)
    {
        UIGuide guide = uibase as UIGuide;
        guide.SetGuideInfo(EStep, 0, _guideAuido[0], null);
        // The guide index starts at 0; OnTouchUp moves it to 1 after the first successful
        // placement.
        CurrentGuideIndex = 0;
    }

    void LoadSoundAssetDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.success)
        {
            // Clips are looked up under the same names Prepare put into the AssetItem, and each
            // array is filled only while it is still null.
            if (_guideAuido == null)
            {
                _guideAuido = new AudioClip[guideNames.Length];
                for (int i = 0; i < _guideAuido.Length; i++)
                {
                    AudioClip audio = item.AssetObjectDic[guideNames[i]] as AudioClip;
                    _guideAuido[i] = audio;
                }
            }

            if (_decorateNameAudio == null)
            {
                _decorateNameAudio = new AudioClip[DecorateGameObject.DecorateCount];

                for (int i = 0; i < _decorateNameAudio.Length; i++)
                {
                    AudioClip audio = item.AssetObjectDic[_decorateSoundHead + (i + 1)] as AudioClip;
                    _decorateNameAudio[i] = audio;
                }
            }


            if (_soundAuido == null)
            {
                // Index 0 plays on a successful placement, index 1 on a miss and index 2 on
                // completion.
                _soundAuido = new AudioClip[3];
                _soundAuido[0] = item.AssetObjectDic["s7_s0"] as AudioClip;
                _soundAuido[1] = item.AssetObjectDic["s7_s1"] as AudioClip;
                _soundAuido[2] = item.AssetObjectDic["s7_s2"] as AudioClip;
            }
            _needLoadResCount--;

        }
        else
            Debug.LogError(StepName + " 加载音频资源失败");

    }

    #region 回调

    void OnHomeClick()
    {
        // 回首页
        if (_switchStepAble)
        {
            _switchStepAble = false;
            isComplete = false;
            _mainCake.AbandonCake();
            BroadcastManager.Broadcast(EVENT.GAME_STEP, EGAMESTEP.STEP_0);

            UmengHandle.Instance.Event(UmengEvent.game_home);
        }
    }

    void OnLastStepClick()
    {
        // 回撤
        if (_switchStepAble)
        {
            _switchStepAble = false;
            isComplete = false;
            // Both decorations and chips are discarded before step 6 is broadcast.
            _mainCake.AbandonDecorate();
            _mainCake.AbandonChip();
            BroadcastManager.Broadcast(EVENT.GAME_STEP, EGAMESTEP.STEP_6);

            UmengHandle.Instance.Event(UmengEvent.game_back, "5");
        }
    }

    void OnNextStepClick()
    {
        // 下一步
        if (_switchStepAble)
        {
            _switchStepAble = false;
            isComplete = true;
            _doneEffect.gameObject.SetActive(true);
            AudioManager.Instance.PlaySound(_soundAuido[2]);
            // Finish is called by name after 3 seconds, after the effect and the completion sound
            // have started.
            Invoke("Finish", 3);
            CancelGuide();
            // selectindex is zero-based and is reported one-based, so index 2 is sent as "3".
            string decoratemodel = (selectindex + 1).ToString();

            UmengHandle.Instance.Event(UmengEvent.game_9_decorate, decoratemodel);
            UmengHandle.Instance.Event(UmengEvent.game_done);
        }

    }


    void OnDecorateSelete(int index)
    {
        // index must lie in 0 to DecorateCount - 1 because it indexes _decorateNameAudio directly.
        // CreateVectorLine then reads the UI's SeleteCloneObj, so that must already be set.
        AudioManager.Instance.PlaySound(_decorateNameAudio[index]);
        _seletedIndex = index;
        selectindex = index;
        CreateVectorLine(ref _decVectorData);
    }


    public override void OnPress(Vector2 clickPos)
    {
        if (_UIPlantDec != null)
            _UIPlantDec.OnPress(clickPos);
    }

    /// <summary>
    ///  弹起（可以检测落点）
    /// </summary>
    public override void OnTouchUp(Vector2 clickPos)
    {
        // The dotted guides are removed on every release, whether or not a decoration was being
        // dragged.
        if (_decVectorData != null)
        {
            _decVectorData.Dispose();
            _decVectorData = null;
        }

        if (_seletedIndex != -1)
        {
            // The clone reference is taken from the UI and cleared there before the clone is
            // either planted or destroyed.
            var seleObj = _UIPlantDec.SeleteCloneObj.gameObject;
            _UIPlantDec.SeleteCloneObj = null;

            // DecoratePlane returns the index of the nearest anchor, or -1 when none is close
            // enough.
            int decoratePlaneIndex = DecoratePlane(clickPos);

            if (decoratePlaneIndex != -1)
            {
                _cakeGob.PlantDecorate(decoratePlaneIndex, seleObj);
                CurrentGuideIndex = 1;
                BroadcastManager.Broadcast(EVENT.STEP_8_DEC_DONE_SELETED);
                AudioManager.Instance.PlaySound(_soundAuido[0]);
            }
            else
            {
                AudioManager.Instance.PlaySound(_soundAuido[1]);
                Destroy(seleObj);
            }


            _seletedIndex = -1;
        }

        // The UI's own release handling runs last, after its clone reference has been cleared.
        if (_UIPlantDec != null)
            _UIPlantDec.OnTouchUp(clickPos);
    }

    /// <summary>
    /// 单击（可转动）
    /// </summary>
    public override void OnClick(Vector2 clickPos)
    {

        // Forwards a tap to any hit object that has a MotionComponent, such as the character set
        // up in LoadCharDone.
        var hit = Vector3.zero;
        var nameObj = RayHitTransform(clickPos, ref hit);
        if (nameObj != null)
        {
            var motion = nameObj.GetComponent<MotionComponent>();
            if (motion != null)
                motion.OnClick(clickPos);
        }
    }

    void OnUpdate()
    {
        // Animates the dotted circles every frame while a VectorData exists.
        if (_decVectorData != null)
            _decVectorData.UpdateVectors();
    }
    /// <summary>
    /// 通过距离计算最近落点
    /// </summary>
    /// <returns>UnityEngine.Transform[]的索引落点对象.</returns>
    int DecoratePlane(Vector2 clickPos)
    {
        // The cake's adsorb distance is the starting best distance, so only anchors strictly
        // closer can win, and the closest of them is returned. With an AdsorbDistance of 80 and
        // anchors 50 and 30 pixels away, the index of the 30-pixel anchor is returned; if every
        // anchor is 80 or more away, the result is -1.
        int recordIndex = -1;

        float recordDis = _cakeGob.AdsorbDistance;

        // _screenPos is filled by CreateVectorLine when a decoration is selected, so it already
        // includes the selected clone's offset.
        for (int i = 0; i < _screenPos.Count; i++)
        {
            float dis = Vector2.Distance(_screenPos[i], clickPos);
            if (dis < recordDis)
            {
                recordIndex = i;
                recordDis = dis;
            }
        }

        return recordIndex;
    }

    /// <summary>
    /// 根据蛋糕的预制点创建虚线
    /// </summary>
    void CreateVectorLine(ref VectorData vec)
    {
        if (vec != null)
        {
            vec.Dispose();
            vec = null;
        }

        // The number of dots per circle scales with screen width relative to the build width: with
        // 10 default points, a 1080-wide screen and a build width of 720, the multiple is 1.5 and
        // the count is 15 + 3 = 18.
        int lineDotCount = VectorData.DefaultPointCount;
        var multiple = (float)Screen.width / ConfigManager.Instance.BuildWidth;

        lineDotCount = (int)(lineDotCount * multiple) + 3;
        var screenArchor = _cakeGob.DecorateArchors();

        if (_screenPos != null)
            _screenPos.Clear();
        else
            _screenPos = new List<Vector2>();

        Vector3 offect = Vector3.zero;
        if (_seletedIndex != -1)
            offect = _UIPlantDec.SeleteCloneObj.VectorOffect;

        // Anchors are shifted by the dragged clone's offset before projection, so the circles
        // include that offset.
        Vector3[] screenShowArchors = TranslateDecPosToUIPos(screenArchor, offect);

        for (int i = 0; i < screenShowArchors.Length; i++)
        {
            // Pulls each viewport point toward the centre, by 10% horizontally and 30% vertically:
            // y 0.9 moves by 0.12 to 0.78, and x 0.2 moves by -0.03 to 0.23.
            var moveX = (screenShowArchors[i].x - 0.5f) * 0.1f;
            var moveY = (screenShowArchors[i].y - 0.5f) * 0.3f;
            screenShowArchors[i].x -= moveX;
            screenShowArchors[i].y -= moveY;
            // Converts from viewport 0..1 to pixels, the space in which DecoratePlane compares
            // against clickPos.
            _screenPos.Add(new Vector2(Screen.width * screenShowArchors[i].x, Screen.height * screenShowArchors[i].y));
        }

        // VectorData keeps a reference to _screenPos rather than its own list.
        vec = new VectorData(_screenPos, lineDotCount, _dotTexture);
    }

    Vector3[] TranslateDecPosToUIPos(Transform[] ableDecArchors, Vector3 offect)
    {
        // Projects each world anchor through _gameCamera into viewport coordinates; only x and y
        // are used afterwards.
        Vector3[] decorateArchors = new Vector3[ableDecArchors.Length];
        for (int i = 0; i < ableDecArchors.Length; i++)
        {
            decorateArchors[i] = _gameCamera.WorldToViewportPoint(ableDecArchors[i].position + offect);
        }
        return decorateArchors;
    }
    #endregion

}

/// <summary>
/// Draws one dotted circle per anchor on a single Vectrosity points line and pulses their radius
/// between two bounds.
/// </summary>
class VectorData : IDisposable
{
    public static int DefaultPointCount = 10;

    Vectrosity.VectorLine vector;
    List<Vector2> archors;
    float radius;
    bool _scaleTag = false;
    int linePointCount = DefaultPointCount;
    /// <summary>
    /// Pulse bounds, halved on screens up to 750 high and multiplied by 1.5 on screens 1440 or
    /// higher, so 35..55 becomes 17.5..27.5 or 52.5..82.5.
    /// </summary>
    float[] radiusM = { 35, 55 };

    public VectorData(List<Vector2> arc, int count, Texture useTexture)
    {
        archors = arc;
        linePointCount = count;
        // Reserves linePointCount points per anchor, matching the index offsets passed to
        // MakeCircle in UpdateVectors.
        List<Vector2> vectorPoints = new List<Vector2>(linePointCount * archors.Count);

        vector = new Vectrosity.VectorLine("Dots", vectorPoints, useTexture, 16f, Vectrosity.LineType.Points);

        if (Screen.height <= 750)
        {
            radiusM[0] = radiusM[0] * 0.5f;
            radiusM[1] = radiusM[1] * 0.5f;
        }
        else if (Screen.height >= 1440)
        {
            radiusM[0] = radiusM[0] * 1.5f;
            radiusM[1] = radiusM[1] * 1.5f;
        }

        // The radius starts at the lower bound, so updates first grow it.
        radius = radiusM[0];

        vector.color = new Color32(97, 97, 97, 180);
    }

    public void Dispose()
    {
        if (vector != null)
        {
            Vectrosity.VectorLine.Destroy(ref vector);
        }
    }

    public void UpdateVectors()
    {
        if (archors != null)
        {
            for (int i = 0; i < archors.Count; i++)
            {
                if (vector != null)
                {
                    // Circle i writes linePointCount points starting at linePointCount * i, so
                    // circles occupy separate ranges: with 18 points, circle 2 uses points 36 to
                    // 53.
                    vector.MakeCircle(archors[i], radius, linePointCount, linePointCount * i);
                    vector.Draw();
                }
            }

            // _scaleTag flips at the bounds, so the radius moves 0.3 per update back and forth;
            // with 35..55 one sweep takes about 67 updates.
            if (radius <= radiusM[0])
            {
                _scaleTag = false;
            }
            else if (radius >= radiusM[1])
            {
                _scaleTag = true;
            }

            if (_scaleTag)
            {
                radius -= 0.3f;
            }
            else
            {
                radius += 0.3f;
            }

        }
    }

}

/// <summary>
/// Maps anchor names to Transforms, rebuilt from the serialized parallel lists after
/// deserialization and extended with the object's direct children in Awake.
/// </summary>
public class StepScreenArchor : MonoBehaviour, ISerializationCallbackReceiver
{
    [SerializeField]
    List<string> _keys;

    [SerializeField]
    List<UnityEngine.Object> _values;

    public Dictionary<string, Transform>
        ArchorDic = new Dictionary<string, Transform>();

    void Awake()
    {
        int aCount = transform.childCount;

        for (int i = 0; i < aCount; i++)
        {
            Transform tmpTra = transform.GetChild(i);
            // A child whose name is already a key, from the serialized lists or an earlier child,
            // is skipped and logged as a warning.
            if (!ArchorDic.ContainsKey(tmpTra.name))
            {
                ArchorDic.Add(tmpTra.name, tmpTra);
            }
            else
            {
                UnityEngine.Debug.LogWarning(tmpTra.name + " does't need to be serialize or point to another Object");
            }

        }
    }

    public void OnBeforeSerialize()
    {

    }

    public void OnAfterDeserialize()
    {
        ArchorDic = new Dictionary<string, Transform>();

        // Keys and values are paired by index up to the shorter list, so extra entries in either
        // list are ignored; a value that is not a Transform is stored as null, and a duplicate key
        // throws from Dictionary.Add.
        var arcCount = Mathf.Min(_keys.Count, _values.Count);

        for (int i = 0; i != arcCount; i++)
        {
            ArchorDic.Add(_keys[i], _values[i] as Transform);

        }
    }
}

// <summary>
// 第一步骤：欢迎界面
// </summary>
public class WelcomeStep : GameStepBase
{

}

/// <summary>
/// Captures a screen rectangle after this camera renders, raising antialiasing to 8 for the capture
/// and setting it to 2 afterwards.
/// </summary>
public class CameraRender : MonoBehaviour
{
    bool capturing;
    Rect captureRect;
    int noAACountdown;
    Callback<Texture2D> _callback;
    int _antiAliasingSettings = 2;

    public void TakeScreenshot(float startX, float startY, float endX, float endY, Callback<Texture2D> callback)
    {
        _callback = callback;
        QualitySettings.antiAliasing = 8;
        // endX and endY are end coordinates turned into width and height; FixPNG passes start 0
        // with the screen size, which gives the full-screen rectangle.
        captureRect = new Rect(startX, startY, endX - startX, endY - startY);
        // With a countdown of 2, the first OnPostRender after the request only decrements, so
        // pixels are read on the second one.
        noAACountdown = 2;
        capturing = true;
    }

    void OnPostRender()
    {
        if (capturing)
        {
            noAACountdown--;

            if (noAACountdown > 0)
                return;

            Texture2D screenshot = new Texture2D(Mathf.RoundToInt(captureRect.width), Mathf.RoundToInt(captureRect.height), TextureFormat.ARGB32, false);

            // ReadPixels copies from the active render target during OnPostRender and writes to
            // 0,0 of the new texture.
            screenshot.ReadPixels(captureRect, 0, 0, false);
            screenshot.Apply();

            capturing = false;

            // Antialiasing is set to the fixed value 2, not to whatever value it had before the
            // capture.
            QualitySettings.antiAliasing = _antiAliasingSettings;

            if (_callback != null)
                _callback(screenshot);

        }
    }
}

/// <summary>
/// Singleton that photographs a copy of the cake with a dedicated camera and saves the result as a
/// work file.
/// </summary>
public class FixPNG : MonoBehaviour
{
    public Camera renderCamera;
    public Image ImGE;
    public RectTransform Frame;
    public Transform CakeArchor;

    private GameObject _cakeCopy;

    public static FixPNG Instance { get { return _instance; } }
    private static FixPNG _instance;

    private Callback _takePhotoDone;

    public void Awake()
    {
        // The most recently awakened FixPNG becomes Instance, and the render camera stays off
        // until a photo is requested.
        _instance = this;

        renderCamera.enabled = false;

    }

    public void TakePhoto(GameObject cake, Callback doneCallBack)
    {
        _takePhotoDone = doneCallBack;
        if (cake != null)
        {
            // The copy sits at the photo anchor's origin with unit local scale, so every cake is
            // framed at the same place.
            GameObject cakeCopy = GameObject.Instantiate(cake, CakeArchor);
            cakeCopy.transform.localPosition = Vector3.zero;
            cakeCopy.transform.localScale = Vector3.one;
            cakeCopy.transform.rotation = new Quaternion(0, 0, 0, 0);

            _cakeCopy = cakeCopy;
        }

        renderCamera.enabled = true;

        // 获取矩形区域范围
        Rect _captureRect = new Rect(0, 0, Screen.width, Screen.height);

        // A CameraRender is added for each photo and removed in ShotScreenCallback, so a second
        // TakePhoto must not start before that callback has run.
        CameraRender camRender = renderCamera.gameObject.AddComponent<CameraRender>();

        camRender.TakeScreenshot(_captureRect.x, _captureRect.y, _captureRect.width, _captureRect.height, ShotScreenCallback);

    }

    public void ShotScreenCallback(Texture2D texture)
    {
        // Removes the capture component and turns off the camera before the image is processed.
        Destroy(renderCamera.GetComponent<CameraRender>());
        renderCamera.enabled = false;

        // 图片的名称
        string mydata = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
        string mynamejpg = string.Format("mxszdg{0}.png", mydata);

        // 将缩小后的图片保存为PNG文件。
        texture = MyWorkTextureAlats.ScaleTexture(texture, texture.width / 2, texture.height / 2);

        // The texture was halved in both dimensions before writing, so 1920x1080 becomes 960x540;
        // the file name comes from the current time to the second, so two photos taken in the same
        // second share a name.
        FileTool.WriteTextureFile(MyWorkFile.SavePath, mynamejpg, texture);

        // 记录到我的作品中
        MyWorkFile.Instance.SaveMyWork(mynamejpg);

        if (_cakeCopy != null)
        {
            Destroy(_cakeCopy);
        }

        // A full garbage collection runs after the cake copy and the temporary textures are
        // released.
        GC.Collect();

        if (_takePhotoDone != null)
        {
            _takePhotoDone();
            // Cleared after the call, so the callback runs at most once per request.
            _takePhotoDone = null;
        }

        // Hides this component's parent object once the photo has been saved.
        base.transform.parent.gameObject.SetActive(false);

    }

}
