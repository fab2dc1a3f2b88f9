/*
 * Runs the first cake step. It loads the models, audio and effects, places them in the scene, lets
 * the player tap five ingredients into a bowl, then has them hold the beater until the batter is
 * done. Prepare starts the asset loads, and their callbacks build the objects and decrement
 * _needLoadResCount; the coroutine waits until that count reaches zero. BeginStep then opens a
 * chain of UIs: the waiting UI, the step UI, then the guide UI, and their appear callbacks
 * position the scene and register listeners. Taps go through OnClick, OnPress and OnTouchUp to the
 * current MotionComponent. The ingredient callbacks advance the guide and sounds, then switch to
 * the beater stage, where PassingCake counts hold time until Finish moves the game to step 2.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityFramework;

public class GameMakeCakePasteStep : GameStepBase
{
    /// <summary>
    /// Set in Prepare from GameManager; its ArchorDic supplies every anchor transform used to place
    /// objects and the camera.
    /// </summary>
    public static StepScreenArchor GameScreen1;

    /// <summary>
    /// Order matters: the first five are ingredients, placed at MatPos1..MatPos5 and matched to
    /// _pastesName by index; "bowl" and "beater" are told apart by component type in LoadAssetDone.
    /// </summary>
    private static string[] assetNames = { "egg", "milk", "flour", "sugar", "butter", "bowl", "beater" };
    /// <summary>
    /// Clip 0 is bound to guide key 0 and clip 1 to guide key 10 in UIGuideAppeared.
    /// </summary>
    private static string[] guideNames = { "s1_g1", "s1_g2" };
    /// <summary>
    /// 食材引导音频
    /// </summary>
    private AudioClip[] _guideAuido;
    /// <summary>
    /// Suffixes 1 to 5 give the clip names s1_n0_1..s1_n0_5, stored at _pastesName[0..4] in
    /// assetNames order.
    /// </summary>
    private string paAudioName = "s1_n0_";
    /// <summary>
    /// 食材点击音频
    /// </summary>
    private AudioClip[] _pastesName;

    /// <summary>
    /// Suffixes 0 to 3 give s1_s0..s1_s3; index 3 is the sound PassingCake starts and stops while
    /// the beater is held.
    /// </summary>
    private const string _soundAudioName = "s1_s";
    /// <summary>
    /// 播放音液体，奶油，面粉，白糖)
    /// </summary>
    private AudioClip[] _soundAudio;
    private const int _soundCount = 4;
    /// <summary>
    /// 完成音效
    /// </summary>
    private AudioClip _doneAudio;

    private AudioClip _bgm;

    /// <summary>
    /// Holds only the instantiated objects that carry an IngredientMotionComponent, keyed by asset
    /// name.
    /// </summary>
    Dictionary<string, IngredientMotionComponent> ingredientDic;
    BowlMotionComponent _bowl;
    EggBeaterMotionComponent _eggBeater;
    CharacterCameObject _maoxiaoshuai;

    /// <summary>
    /// True for 2 seconds after the character is tapped, so the repeating idle animation does not
    /// interrupt the click animation.
    /// </summary>
    bool _decCharAnimaing;
    GameObject _doneEffect;

    AssetItem _step1Asset;
    AssetItem _effectAsset;
    AssetItem _soundAsset;

    /// <summary>
    /// Seconds of beater hold summed over PassingCake calls; 3 shows the bowl's done state and 5
    /// completes the step.
    /// </summary>
    float _countBeaterTime;
    bool _beaterStage;
    /// <summary>
    /// Kept so that a new delayed ingredient sound cancels one still pending.
    /// </summary>
    Coroutine DelayPlaySound_co;
    /// <summary>
    /// Set once the guide UI appears; every accepted click calls it to release that UI's audio 0.
    /// </summary>
    Callback releaseAudioCallback;
    /// <summary>
    /// Maps an ingredient name to its slot in ingredientNameList.
    /// </summary>
    Dictionary<string, int> ingredientNameDic;
    /// <summary>
    /// Pending guide key per ingredient slot; a tapped slot becomes -1, and the first slot not -1
    /// becomes the next guide.
    /// </summary>
    List<int> ingredientNameList;
    int _ingredientCount;
    /// <summary>
    /// Receives press and release events; ingredients stay current after touch-up, other objects
    /// are cleared.
    /// </summary>
    MotionComponent _currentMotion;
    /// <summary>
    /// Previous hold state, used so the beater loop sound starts only when holding begins.
    /// </summary>
    bool _isPassing;


    public GameMakeCakePasteStep()
    {
        ingredientNameDic = new Dictionary<string, int>()
        {
            {assetNames[0],0 },
            {assetNames[1],1 },
            {assetNames[2],2 },
            {assetNames[3],3 },
            {assetNames[4],4 },
            {assetNames[5],5 },
        };
        // Number of ingredients the bowl must hold before the beater stage starts.
        _ingredientCount = 5;
    }

    #region 生命周期

    public override void BeginStep(Cake cake)
    {
        base.BeginStep(cake);
        // The scene setup runs only when the waiting UI has appeared.
        UIManager.Instance.OpenUI(EUITYPE.Waiting, UIWaitingAppeared);
    }

    public override void QuitStep()
    {
        base.QuitStep();
        CancelInvoke();
        UIManager.Instance.CloseUI(EUITYPE.MakeCakePaste);
        //销毁
        List<IngredientMotionComponent> ingredientArray = new List<IngredientMotionComponent>(ingredientDic.Values);
        for (int i = 0; i < ingredientArray.Count; i++)
        {
            if (ingredientArray[i] != null)
            {
                ingredientArray[i].OnRelease();
                Destroy(ingredientArray[i].gameObject);
            }
        }
        // With the dictionary null and destroyed objects comparing equal to null, the next Prepare
        // loads and instantiates all of them again.
        ingredientDic.Clear();
        ingredientDic = null;
        _bowl.OnRelease();
        Destroy(_bowl.gameObject);
        _eggBeater.OnRelease();
        Destroy(_eggBeater.gameObject);
        Destroy(_maoxiaoshuai.gameObject);

        Destroy(_doneEffect);
        _guideAuido = null;
        _pastesName = null;
        if (_soundAudio != null)
        {
            for (int i = 0; i < _soundAudio.Length; i++)
            {
                // These clips come from the cached sound asset, so their audio data is unloaded
                // here.
                _soundAudio[i].UnloadAudioData();
            }
        }
        _soundAudio = null;
        if (_doneAudio != null)
        {
            _doneAudio.UnloadAudioData();
        }
        _doneAudio = null;
        _bgm = null;
        // Stops a delayed ingredient sound so it cannot play after the step has ended.
        if (DelayPlaySound_co != null)
        {
            StopCoroutine(DelayPlaySound_co);
        }
        releaseAudioCallback = null;
        // Removes the two listeners added in UIMakeCakePasteAppeared.
        BroadcastManager.RemoveListener<bool>(BroadcastType.GameBase_PassingCake, PassingCake);
        BroadcastManager.RemoveListener(BroadcastType.GameBase_OnHomeClick, OnHomeClick);
    }

    public override IEnumerator Prepare(object customPar = null)
    {
        GameScreen1 = GameManager.Instance.GameScreen1;
        _gameCamera = GameManager.Instance.MainCamera;
        if (GameScreen1 == null)
        {
            Debug.LogError(StepName + "获取场景失败");
        }
        // Each group is requested only when its objects are missing; LoadAssetIfNeed increments
        // _needLoadResCount and the matching callback decrements it. The AssetItem is cached in a
        // field so a later Prepare reuses it.
        if (ingredientDic == null || _bowl == null || _eggBeater == null)
        {
            if (_step1Asset == null)
            {
                _step1Asset = new AssetItem("gameobject/step1", assetNames).SetHotUpdate(true).SetFinishCallBack(LoadAssetDone);
            }
            LoadAssetIfNeed(_step1Asset);
        }
        if (_maoxiaoshuai == null)
        {
            // This item is not cached, because LoadCharDone unloads it right after instantiating
            // the prefab.
            AssetItem charAssetItem = new AssetItem("char/maoxiaoshuai", "maoxiaoshuai").SetHotUpdate(true).SetFinishCallBack(LoadCharDone);
            LoadAssetIfNeed(charAssetItem);
        }
        if (_doneEffect == null || _doneAudio == null)
        {
            if (_effectAsset == null)
            {
                // "s1_s4" is the clip LoadEffectAssetDone stores as _doneAudio.
                _effectAsset = new AssetItem("effect/done1",new string[] {"done1", "s1_s4" }).SetHotUpdate(true).SetFinishCallBack(LoadEffectAssetDone);
            }
            LoadAssetIfNeed(_effectAsset);
        }
        if (_guideAuido == null || _pastesName == null || _soundAudio == null)
        {
            if (_soundAsset == null)
            {
                // Builds 11 names: s1_g1, s1_g2, s1_n0_1..s1_n0_5 and s1_s0..s1_s3.
                List<string> temp = new List<string>();
                temp.AddRange(guideNames);
                for (var i = 1; i <= 5; i++)
                    temp.Add(paAudioName + i);
                for (var i = 0; i < _soundCount; i++)
                    temp.Add(_soundAudioName + i);
                _soundAsset = new AssetItem("sound/step1", temp.ToArray()).SetHotUpdate(true).SetFinishCallBack(LoadSoundAssetDone);
            }
            LoadAssetIfNeed(_soundAsset);
        }
        if (_bgm == null)
        {
            AssetItem assetItem = new AssetItem("sound/bgm", "bgm_0").SetHotUpdate(true).SetFinishCallBack(LoadBgmDone);
            LoadAssetIfNeed(assetItem);
        }
        UIManager.Instance.LoadUI(EUITYPE.MakeCakePaste);
        // Polls once per fixed update. A failed load only logs without decrementing, which leaves
        // the count above zero and this loop waiting.
        while (_needLoadResCount > 0)
        {
            yield return new WaitForFixedUpdate();
        }
        yield return null;
    }

    public override void ReleaseAsset()
    {
        // Only the three cached items are unloaded here, since the character and bgm items unload
        // in their own callbacks. The base method then unloads unused assets.
        ResourcesManager.Instance.UnLoad(_step1Asset);
        ResourcesManager.Instance.UnLoad(_effectAsset);
        ResourcesManager.Instance.UnLoad(_soundAsset);
        base.ReleaseAsset();
    }

    private void LoadAssetDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.success)
        {
            // Only the first successful load builds objects; a later success only updates the
            // cache and the count.
            if (ingredientDic == null)
            {
                ingredientDic = new Dictionary<string, IngredientMotionComponent>();
                for (int i = 0; i < assetNames.Length; i++)
                {
                    GameObject obj = Instantiate(item.AssetObjectDic[assetNames[i]] as GameObject);
                    GameObjectTool.ReplaceNameWithoutClone(obj);
                    obj.gameObject.transform.SetParent(this.gameObject.transform);
                    IngredientMotionComponent component = obj.GetComponent<IngredientMotionComponent>();

                    // Ingredients go into the dictionary; otherwise the bowl component is kept,
                    // and anything else is taken as the beater.
                    if (component != null)
                    {
                        ingredientDic.Add(assetNames[i], component);
                    }
                    else if (obj.GetComponent<BowlMotionComponent>() != null)
                    {
                        _bowl = obj.GetComponent<BowlMotionComponent>();
                    }
                    else
                    {
                        _eggBeater = obj.GetComponent<EggBeaterMotionComponent>();
                    }
                    // Stays hidden until UIWaitingAppeared places and activates it.
                    obj.SetActive(false);
                }
            }
            _step1Asset = item;
            _needLoadResCount--;
        }
        else
        { Debug.LogError("步骤1 加载资源失败"); }
    }

    /// <summary>
    /// 加载猫小帅
    /// </summary>
    private void LoadCharDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.success)
        {
            // A reload replaces an existing character instance instead of adding a second one.
            if (_maoxiaoshuai != null)
            {
                Destroy(_maoxiaoshuai.gameObject);
            }
            //猫小帅
            string assetName = item.AssetNameList[0];
            GameObject go = GameObject.Instantiate(item.AssetObjectDic[assetName] as GameObject, transform) as GameObject;
            go.name = "maoxiaoshuai";
            _maoxiaoshuai = go.GetComponent<CharacterCameObject>();
            // Gives the character one "OnClick" step that plays the "ScreenDec_Click" state, so
            // OnClick can route taps on it like any other MotionComponent.
            StepContanier stepContanier = new StepContanier();
            stepContanier.StepKey = "OnClick";
            stepContanier.AnimationType = "state";
            stepContanier.ParamContanierList = new List<ParamContanier>();
            ParamContanier paramContanier = new ParamContanier();
            paramContanier.key = "name";
            paramContanier.value = "ScreenDec_Click";
            stepContanier.ParamContanierList.Add(paramContanier);
            MotionComponent component = _maoxiaoshuai.gameObject.AddComponent<MotionComponent>();
            component.StepContainerLists = new List<StepContanier>();
            component.StepContainerLists.Add(stepContanier);
            go.SetActive(false);
            _needLoadResCount--;
            // The prefab is released right after instantiation, because the instance is all the
            // step keeps.
            ResourcesManager.Instance.UnLoad(item);
        }
        else
        { Debug.LogError("步骤1 加载资源失败"); }
    }

    /// <summary>
    /// 加载完成界面
    /// </summary>
    private void LoadEffectAssetDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.success)
        {
            // The effect is created hidden and is shown only when PassingCake reaches 5 seconds.
            if (_doneEffect == null)
            {
                _doneEffect = Instantiate(item.AssetObjectDic["done1"] as GameObject, gameObject.transform);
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
        { Debug.LogError("步骤1 加载资源失败"); }
    }

    private void LoadSoundAssetDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.success)
        {
            if (_guideAuido == null)
            {
                _guideAuido = new AudioClip[guideNames.Length];
                for (var i = 0; i < _guideAuido.Length; i++)
                {
                    AudioClip clip = item.AssetObjectDic[guideNames[i]] as AudioClip;
                    _guideAuido[i] = clip;
                }
            }
            if (_pastesName == null)
            {
                // Index i - 1 stores s1_n0_1 at slot 0, which matches "egg" at assetNames[0].
                _pastesName = new AudioClip[5];
                for (var i = 1; i <= 5; i++)
                {
                    AudioClip clip = item.AssetObjectDic[paAudioName + i] as AudioClip;
                    _pastesName[i - 1] = clip;
                }
            }
            if (_soundAudio == null)
            {
                _soundAudio = new AudioClip[_soundCount];
                for (var i = 0; i < _soundCount; i++)
                {
                    AudioClip clip = item.AssetObjectDic[_soundAudioName + i] as AudioClip;
                    _soundAudio[i] = clip;
                }
            }
            _needLoadResCount--;
        }
        else
        { Debug.LogError(StepName + " 加载音频资源失败"); }
    }

    private void LoadBgmDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.success)
        {
            _bgm = item.AssetObjectDic[item.AssetNameList[0]] as AudioClip;
            _needLoadResCount--;
            ResourcesManager.Instance.UnLoad(item);
        }
        else
        { Debug.Log(StepName + "加载音频资源失败"); }
    }
    #endregion

    private void UIWaitingAppeared(UIBase uibase)
    {
        _isPassing = false;
        // Initial guide key per ingredient in assetNames order: egg 0, milk 2, flour 4, sugar 6,
        // butter 8.
        ingredientNameList = new List<int>(){ 0,2,4,6,8 };
        AudioManager.Instance.PlayMusic(_bgm);
        // The field is cleared once the clip has been handed to AudioManager.
        _bgm = null;
        GameScreen1.gameObject.SetActive(true);
        //摄像机
        Transform step1_camera = (Transform)GameScreen1.ArchorDic["Step1_Camera"];
        Camera camera = step1_camera.GetComponent<Camera>();
        GameManager.Instance.MainCamera.transform.position = step1_camera.transform.position;
        GameManager.Instance.MainCamera.transform.rotation = step1_camera.transform.rotation;
        GameManager.Instance.MainCamera.fieldOfView = camera.fieldOfView;

        //木桌
        Transform step1_tablecloth = (Transform)GameScreen1.ArchorDic["step_scene_1_tablecloth_1"];
        step1_tablecloth.gameObject.SetActive(true);
        //食材
        for (int i = 0; i < 5; i++)
        {
            Transform matPos = (Transform)GameScreen1.ArchorDic["MatPos" + (i + 1)];
            IngredientMotionComponent ingredientMotionComponent = ingredientDic[assetNames[i]];
            ingredientMotionComponent.transform.position = matPos.position;
            ingredientMotionComponent.gameObject.SetActive(true);
            // IngredientCallback handles an ingredient reaching the bowl, and the finish callback
            // drives guides and sounds by click count.
            ingredientMotionComponent.Init(IngredientCallback);
            ingredientMotionComponent.SetAnimaFinishCallback(IngredientAnimaFinishCallback);
        }
        //碗
        Transform bowlArchor = (Transform)GameScreen1.ArchorDic["BowlArchor"];
        _bowl.transform.position = bowlArchor.position;
        _bowl.gameObject.SetActive(true);
        _bowl.MakeCakePasteState();
        _countBeaterTime = 0;
        _beaterStage = false;
        //打蛋器 状态
        Transform beaterArchor = (Transform)GameScreen1.ArchorDic["BeaterArchor"];
        _eggBeater.transform.position = beaterArchor.position;
        // The beater is given the bowl's position before it is shown in the beater stage.
        _eggBeater.BowlPos = bowlArchor.position;
        //猫小帅
        Transform char_archor = (Transform)GameScreen1.ArchorDic["Step1_CharArchor"];
        _maoxiaoshuai.transform.position = char_archor.position;
        _maoxiaoshuai.transform.rotation = char_archor.rotation;
        _maoxiaoshuai.transform.localScale = char_archor.localScale;
        // The character stays hidden until all ingredients are in the bowl.
        _maoxiaoshuai.gameObject.SetActive(false);
        //完成时间特效
        Transform doneEffectArchor = (Transform)GameScreen1.ArchorDic["Step1_DoneEffect_Archor"];
        _doneEffect.transform.position = doneEffectArchor.position;
        UIManager.Instance.OpenUI(EUITYPE.MakeCakePaste, UIMakeCakePasteAppeared);  
    }

    private void UIMakeCakePasteAppeared(UIBase uibase)
    {
        // The waiting UI stays up one more second. Listeners are added only now, so home and
        // beater events before this are ignored.
        Invoke("HideUIWaiting", 1.0f);
        BroadcastManager.AddListener(BroadcastType.GameBase_OnHomeClick, OnHomeClick);
        BroadcastManager.AddListener<bool>(BroadcastType.GameBase_PassingCake, PassingCake);
    }

    private void HideUIWaiting()
    {
        UIManager.Instance.CloseUI(EUITYPE.Waiting);
        UIManager.Instance.OpenUI(EUITYPE.Guide, UIGuideAppeared);
    }

    private void UIGuideAppeared(UIBase uibase)
    {
        UIGuide uiGuide = uibase as UIGuide;
        // Key 0 (first ingredient) uses guide clip 0, and key 10 (beater stage) uses clip 1.
        uiGuide.SetGuideInfo(EStep, 0, _guideAuido[0]);
        uiGuide.SetGuideInfo(EStep, 10, _guideAuido[1]);
        releaseAudioCallback = () => { uiGuide.ReleaseAudio(0); };
        // Starts the guide at the egg.
        CurrentGuideIndex = 0;
    }

    #region 用户点击
    private void OnHomeClick()
    {
        // The flag makes repeated home clicks switch only once.
        if (_switchStepAble)
        {
            _switchStepAble = false;
            BroadcastManager.Broadcast<EGAMESTEP>(BroadcastType.HomeUI_SwitchStep, EGAMESTEP.UnknowType);
            UmengHandle.Instance.Event(UmengEvent.game_home, null);
        }
    }

    public override void OnClick(Vector2 clickPos)
    {
        Vector3 point = Vector3.zero;
        Transform trans = RayHitTransform(clickPos, ref point);
        if (trans != null)
        {
            MotionComponent component = trans.GetComponent<MotionComponent>();
            if (component != null)
            {
                // A new object takes over only if nothing is current, it is the same object, or
                // the current one has been deactivated. For example, tapping milk is ignored while
                // an active egg is still current.
                if (_currentMotion == null || _currentMotion == component || !_currentMotion.gameObject.activeSelf)
                {
                    _currentMotion = component;
                    component.OnClick(clickPos);
                    // Any accepted tap hides the guide and restarts its re-show timer.
                    CancelGuide();
                    if (releaseAudioCallback != null)
                    {
                        releaseAudioCallback();
                    }
                }
            }
            // This check runs even when the click was not accepted above; it suppresses the idle
            // animation for 2 seconds.
            if (trans == _maoxiaoshuai.transform)
            {
                _decCharAnimaing = true;
                Invoke("ResetDecCharAnimaing", 2.0f);
            }
        }
    }

    public override void OnPress(Vector2 clickPos)
    {
        if (_currentMotion != null)
        {
            _currentMotion.OnPress(clickPos);
        }
    }

    public override void OnTouchUp(Vector2 clickPos)
    {
        if (_currentMotion != null)
        {
            _currentMotion.OnUp(clickPos);
            // This is an exact type comparison: an ingredient stays current so it can receive
            // later taps, while the bowl, beater or character are cleared on release.
            if (_currentMotion.GetType() != typeof(IngredientMotionComponent))
            {
                _currentMotion = null;
            }
        }
    }
    #endregion

    public override void Finish()
    {
        base.Finish();
        // Invoked 3 seconds after the beater stage completes.
        BroadcastManager.Broadcast<EGAMESTEP>(BroadcastType.HomeUI_SwitchStep, EGAMESTEP.GameStep2);
    }

    #region 食材和打蛋器的逻辑
    private void IngredientCallback(string name)
    {
        AudioManager.Instance.StopSound();
        if (ingredientNameDic.TryGetValue(name, out int index))
        {
            // For example, after the egg the list becomes {-1,2,4,6,8}, so the loop below selects
            // guide 2. An unknown name leaves the list unchanged, and if every slot is -1 the
            // guide stays as it is.
            ingredientNameList[index] = -1;
        }

        for (int i = 0; i < ingredientNameList.Count; i++)
        {
            if (ingredientNameList[i] != -1)
            {
                CurrentGuideIndex = ingredientNameList[i];
                break;
            }
        }

        _bowl.DisplayIngredient(name);
        // Once the bowl holds 5 ingredients: input is freed, the camera moves, the beater and
        // character appear, idle animations repeat every 3 s, the tablecloth is hidden and guide
        // 10 starts.
        if (_bowl.HaveIngredientNum >= _ingredientCount)
        {
            _currentMotion = null;
            CoroutineManager.Instance.StartCoroutine(WaitPushCamera());
            _eggBeater.Display();
            _maoxiaoshuai.gameObject.SetActive(true);
            _decCharAnimaing = false;
            InvokeRepeating("DesCharPlayAniamtion", 0.0f, 3.0f);
            Transform step1_tablecloth = (Transform)GameScreen1.ArchorDic["step_scene_1_tablecloth_1"];
            step1_tablecloth.gameObject.SetActive(false);
            _beaterStage = true;
            CurrentGuideIndex = 10;
        }
    }

    private void IngredientAnimaFinishCallback(string name,int clickTimes)
    {
        // Click count 0 plays the ingredient's name clip; a name not found in assetNames falls
        // back to index 0.
        if (clickTimes == 0)
        {
            int index = 0;
            for (int i = 0; i < assetNames.Length; i++)
            {
                if (assetNames[i].Equals(name))
                {
                    index = i;
                    break;
                }
            }
            AudioClip audioClip = _pastesName[index];
            AudioManager.Instance.PlaySound(audioClip);
        }else if(clickTimes == 1)
        {
            // Click count 1 moves the guide to the ingredient's odd key, one above its initial
            // key.
            if (name.Equals("egg"))
                CurrentGuideIndex = 1;
            else if (name.Equals("milk"))
                CurrentGuideIndex = 3;
            else if (name.Equals("flour"))
                CurrentGuideIndex = 5;
            else if (name.Equals("sugar"))
                CurrentGuideIndex = 7;
            else if (name.Equals("butter"))
                CurrentGuideIndex = 9;
            else if (name.Equals("bowl"))
                CurrentGuideIndex = 11;
        }else if (clickTimes == 2)
        {
            // Click count 2 hides the guide and schedules a pour sound after a per-ingredient
            // delay, cancelling any one still pending.
            CurrentGuideIndex = -1;
            if (DelayPlaySound_co != null)
            {
                StopCoroutine(DelayPlaySound_co);
            }
            if (name.Equals("egg"))
            {
                DelayPlaySound_co = StartCoroutine(DelayPlaySound(_soundAudio[0], 4.0f));
            }
            else if (name.Equals("milk"))
            {
                DelayPlaySound_co = StartCoroutine(DelayPlaySound(_soundAudio[1], 2.0f));
            }
            else if (name.Equals("flour"))
            {
                DelayPlaySound_co = StartCoroutine(DelayPlaySound(_soundAudio[2], 2.5f));
            }
            else if (name.Equals("sugar"))
            {
                DelayPlaySound_co = StartCoroutine(DelayPlaySound(_soundAudio[2], 1.5f));
            }
            else if (name.Equals("butter"))
            {
                DelayPlaySound_co = StartCoroutine(DelayPlaySound(_soundAudio[1], 2.0f));
            }
        }
    }

    IEnumerator DelayPlaySound(AudioClip ac, float time)
    {
        yield return new WaitForSeconds(time);
        AudioManager.Instance.PlaySound(ac);
    }

    private void PassingCake(bool isPassing)
    {
        // Starts the loop sound only when the previous state was not holding, so consecutive true
        // calls do not restart it.
        if (!_isPassing)
        {
            AudioManager.Instance.PlaySound(_soundAudio[3], false, -1);
        }
        _isPassing = isPassing;
        if (isPassing)
        {
            CancelGuide();
            // Time keeps adding up across releases because it is never reset here. For example,
            // holding 2 s, releasing, then holding 3 s more reaches 5 and finishes.
            _countBeaterTime += Time.deltaTime;
            _bowl.RotateIngredient();
            if (_countBeaterTime >= 3)
            {
                _bowl.DisplayIsOver();
                if (_countBeaterTime >= 5)
                {
                    _eggBeater.Hide();
                    _bowl.StopRotateIngredient();
                    _doneEffect.SetActive(true);
                    AudioManager.Instance.PlaySound(_doneAudio);
                    CurrentGuideIndex = -1;
                    Invoke("Finish", 3.0f);
                }
            }
        }
        else
        {
            // Releasing stops the bowl rotation and the loop sound without losing the accumulated
            // time.
            _bowl.StopRotateIngredient();
            AudioManager.Instance.StopSound(_soundAudio[3]);
        }
    }


    IEnumerator WaitPushCamera()
    {
        // Waits one fixed update, then tweens the camera over 0.5 s to the fixed beater-stage
        // pose.
        yield return new WaitForFixedUpdate();
        //摄像机移动
        GameManager.Instance.MainCamera.transform.DOMove(new Vector3(1922.6f, 96.7f, -129.8f), 0.5f);
        GameManager.Instance.MainCamera.transform.DORotate(new Vector3(33.117f, 0, 0), 0.5f);
    }

    private void DesCharPlayAniamtion()
    {
        // Called every 3 s; the idle plays only while the character is visible and not in its
        // 2-second click window.
        if (_maoxiaoshuai != null && _maoxiaoshuai.gameObject.activeSelf)
        {
            if(!_decCharAnimaing)
                _maoxiaoshuai.PlayAnimation(ECHARANIMATION.ScreenDec_Idle);
        }
    }

    private void ResetDecCharAnimaing()
    {
        _decCharAnimaing = false;
    }
    #endregion
}
