/*
 * Runs two scripted scenes: a welcome scene with two hosts, and a cake-eating scene in which one
 * of six guests appears. Prepare starts asset loads for the hosts, the guest, voice clips and
 * music, and each load callback lowers _needLoadResCount. Prepare then polls until that count
 * reaches zero, so it must finish before BeginStep, which relies on the loaded objects and the
 * screen anchors. BeginStep poses the hosts, plays music, opens the UI for the chosen step and
 * registers listeners. UI callbacks then chain into camera-tween and talk coroutines, and QuitStep
 * undoes this setup.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityFramework;


public class GameEatCakeStep : GameStepBase
{
    /// <summary>
    /// Welcome clip names, in the order used for _welcomeTalk indices: 0 to 2 are the opening talk,
    /// and 3 and 4 alternate as idle prompts.
    /// </summary>
    private static string[] _welcomeTalkName = { "s0_t0", "s0_t1", "s0_t2", "s0_t3", "s0_t4"};

    /// <summary>
    /// Used both as asset names and as guest indices. Indices 4 and 5 take a separate camera path
    /// in EatCakeCameraMove, and each index also selects the per-guest s8_t2_/s8_t3_ clips.
    /// </summary>
    private string[] _guestName = { "ashan", "maoba", "maoma", "mengmeng", "tuxiaobai", "xiaolang"};
    private EGAMESTEP _customCurrentStep;
    private List<Tweener> _welcomeTweens = new List<Tweener>();
    private StepScreenArchor _isLandScreen;
    private CharacterCameObject _maoxiaoshuai;
    private CharacterCameObject _maoxiaomei;
    /// <summary>
    /// -1 means no guest has been chosen yet. Prepare picks a random guest only at -1, and QuitStep
    /// resets it after the eat step, so each eat step can get a new guest.
    /// </summary>
    private int _guestIndex;
    private CharacterCameObject _guest;
    private CakeGameObject _cakeGob;

    private AudioClip[] _welcomeTalk;
    private const string _eatTalkHead = "s8_t";
    /// <summary>
    /// Number of sections in the step8 clip names. Prepare expands sections 2 and 3 into one clip
    /// per guest.
    /// </summary>
    private const int _eatTalkSection = 5;
    private Dictionary<string, AudioClip> _eatTalk;
    private AudioClip _bgm;

    /// <summary>
    /// Set by the pause events. While true, the looping prompt coroutines skip their clip but keep
    /// looping.
    /// </summary>
    private bool _uiOnPause = false;

    private AssetItem _maoxiaoshuaiItem;
    private AssetItem _maoxiaomeiItem;

    public override void Init()
    {
        base.Init();
        _guestIndex = -1;
    }

    public void BeginStep(Cake cake, EGAMESTEP customStep)
    {
        // Stops every coroutine left from a previous run, including the self-restarting prompt
        // loops, before the new scene starts.
        base.BeginStep(cake);
        _customCurrentStep = customStep;

        StopAllCoroutines();

        _isLandScreen.gameObject.SetActive(true);
        // Each host copies the world position, rotation and local scale of its named anchor on the
        // island screen.
        Transform charPosTra = (Transform)_isLandScreen.ArchorDic["charPosition1"];
        _maoxiaoshuai.transform.position = charPosTra.position;
        _maoxiaoshuai.transform.rotation = charPosTra.transform.rotation;
        _maoxiaoshuai.transform.localScale = charPosTra.transform.localScale;
        _maoxiaoshuai.gameObject.SetActive(true);

        charPosTra = (Transform)_isLandScreen.ArchorDic["charPosition2"];
        _maoxiaomei.transform.position = charPosTra.position;
        _maoxiaomei.transform.rotation = charPosTra.transform.rotation;
        _maoxiaomei.transform.localScale = charPosTra.transform.localScale;
        _maoxiaomei.gameObject.SetActive(true);

        ProxyGame.Instance.CurrentGameStep = customStep;

        // Music is played and then cleared, so the next Prepare loads bgm_0 or bgm_1 again to
        // match whichever step follows.
        AudioManager.Instance.PlayMusic(_bgm);
        _bgm = null;

        // The pause listener differs by step. QuitStep uses _customCurrentStep to remove the one
        // that was added here.
        if (customStep == EGAMESTEP.WelComeStep)
        {
            // The welcome flow continues from the Loading UI callback: once the progress bar
            // fills, UILoadingClosed starts the camera move.
            UIManager.Instance.OpenUI(EUITYPE.Loading, (uibase) => UILoadingAppeared(uibase));
            UIManager.Instance.OpenUI(EUITYPE.MainMenu, (uibase) => MainMenuOpend(uibase));
            BroadcastManager.AddListener<bool>(EGAMEEVENT.EVENT_UION_PAUSE, UIOnPause);
        }
        else if (customStep == EGAMESTEP.EatCake)
        {
            // The eat flow continues from the Waiting UI callback, which places the guest and cake
            // and then opens the EatCake UI.
            UIManager.Instance.OpenUI(EUITYPE.Waiting, (uibase) => UIWaitingAppeared(uibase));
            BroadcastManager.AddListener<bool>(EGAMEEVENT.EVENT_UIEATCAKE_ONPAUSE, UIOnPause);
        }

        BroadcastManager.AddListener(EGAMEEVENT.EVENT_WELCOMTALK_CAMERAMOVE_COMPLETE, WelcomeCameraMove);
        BroadcastManager.AddListener<int>(EGAMEEVENT.TEST_GUEST_APPER, TestGuestApper);

        BroadcastManager.AddListener(EGAMEEVENT.EVENT_UIEND_HOME_BTN, OnHomeBtnClick);
        BroadcastManager.AddListener(EGAMEEVENT.EVENT_UIEND_AGAIN_BTN, OnPlayAgainBtnClick);
        BroadcastManager.AddListener(EGAMEEVENT.EVENT_UICAKEALBUM_OPEN, OnCakeAlbumBtnClick);
        BroadcastManager.AddListener(EGAMEEVENT.EVENT_UIEND_SHARE_BTN, OnShareBtnClick);
    }

    public override void QuitStep()
    {
        base.QuitStep();

        // ReleaseListener removes the listeners common to both steps. The step-specific pause
        // listener is removed further down.
        ReleaseListener();
        StopAllCoroutines();

        AudioManager.Instance.StopSound();

        // Hosts are only hidden, not destroyed, so Prepare can skip reloading them next time.
        if (_maoxiaoshuai != null)
        {
            _maoxiaoshuai.gameObject.SetActive(false);
        }
        if (_maoxiaomei != null)
        {
            _maoxiaomei.gameObject.SetActive(false);
        }
        // Kills the welcome camera tweens so they stop driving the camera after the step ends.
        for (int i = 0; i < _welcomeTweens.Count; i++)
        {
            if (_welcomeTweens[i] != null)
            {
                _welcomeTweens[i].Kill(false);
            }
        }

        if (_customCurrentStep == EGAMESTEP.WelComeStep)
        {
            BroadcastManager.RemoveListener<bool>(EGAMEEVENT.EVENT_UION_PAUSE, UIOnPause);
            UIManager.Instance.CloseUI(EUITYPE.MainMenu);

        }
        else if (_customCurrentStep == EGAMESTEP.EatCake)
        {
            BroadcastManager.RemoveListener<bool>(EGAMEEVENT.EVENT_UIEATCAKE_ONPAUSE, UIOnPause);
            // Resetting to -1 makes the next eat-step Prepare choose and load a new random guest.
            _guestIndex = -1;
            UIManager.Instance.CloseUI(EUITYPE.EatCake);
            if (_guest != null)
            {
                GameObject.Destroy(_guest.gameObject);
            }
        }

    }

    public override IEnumerator Prepare(object customPar = null)
    {
        // Cached here because BeginStep and the UI callbacks read the anchor dictionary from it.
        _isLandScreen = GameManager.Instance.MainIsLandScreen;

        if (_maoxiaoshuai == null)
        {
            if (_maoxiaoshuaiItem == null)
            {
                // The item is built once and reused. LoadCharDone keeps it in the field so that
                // ReleaseAsset can unload the host bundles.
                _maoxiaoshuaiItem = (new AssetItem("char/maoxiaoshuai", "maoxiaoshuai")).SetHotUpdate(true).
                    SetFinishCallBack(LoadCharDone);
            }
            LoadAssetIfNeed(_maoxiaoshuaiItem);
        }

        if (_maoxiaomei == null)
        {
            if (_maoxiaomeiItem == null)
            {
                _maoxiaomeiItem = (new AssetItem("char/maoxiaomei", "maoxiaomei")).SetHotUpdate(true).
                    SetFinishCallBack(LoadCharDone);
            }
            LoadAssetIfNeed(_maoxiaomeiItem);
        }

        // customPar must be a boxed EGAMESTEP. When it is null, only the hosts are loaded.
        if (customPar != null)
        {
            EGAMESTEP customStep = (EGAMESTEP)customPar;
            if (customStep == EGAMESTEP.EatCake)
            {
                if (_guestIndex == -1)
                {
                    // Random.Range with int arguments excludes the upper bound, so the index is 0
                    // to 5.
                    _guestIndex = Random.Range(0, _guestName.Length);
                    AssetItem item = (new AssetItem("char/" + _guestName[_guestIndex], _guestName[_guestIndex])).
                        SetHotUpdate(true).SetFinishCallBack(LoadCharDone);
                    LoadAssetIfNeed(item);
                }

                _cakeGob = GameManager.Instance.MainCake.CakeGameObject;
                if (_cakeGob == null)
                {
                    Debug.LogError(StepName + "获取获取蛋糕对象失败");
                }
                else
                {
                    // Parents the existing cake object under this step so it moves with the step's
                    // transform. UIWaitingAppeared positions it later.
                    _cakeGob.transform.SetParent(transform);
                }

                if (_eatTalk == null)
                {
                    // Builds the clip names for bundle sound/step8. Sections 1, 4 and 5 give one
                    // name each ("s8_t1", "s8_t4", "s8_t5"). Sections 2 and 3 give one name per
                    // guest ("s8_t2_0" to "s8_t2_5", and likewise for t3). That makes 15 names in
                    // total.
                    List<string> eat_t = new List<string>();
                    for (int i = 0; i < _eatTalkSection; i++)
                    {
                        if (i == 1 || i == 2)
                        {
                            for (int j = 0; j < _guestName.Length; j++)
                            {
                                eat_t.Add(_eatTalkHead + (i + 1).ToString() + "_" + j.ToString());
                            }
                        }
                        else
                        {
                            eat_t.Add(_eatTalkHead + (i + 1).ToString());
                        }
                    }

                    AssetItem item = (new AssetItem("sound/step8", eat_t.ToArray())).SetHotUpdate(true).
                        SetFinishCallBack(LoadAudioDone);
                    LoadAssetIfNeed(item);
                }

                if (_bgm == null)
                {
                    AssetItem item = (new AssetItem("sound/bgm", "bgm_1")).SetHotUpdate(true).SetFinishCallBack(LoadBgmDone);
                    LoadAssetIfNeed(item);
                }
            }
            else if (customStep == EGAMESTEP.WelComeStep)
            {
                if (_welcomeTalk == null)
                {
                    AssetItem item = (new AssetItem("sound/step0", _welcomeTalkName)).
                        SetHotUpdate(true).SetFinishCallBack(LoadAudioDone);
                    LoadAssetIfNeed(item);
                }

                if (_bgm == null)
                {
                    AssetItem item = (new AssetItem("sound/bgm", "bgm_0")).SetHotUpdate(true).SetFinishCallBack(LoadBgmDone);
                    LoadAssetIfNeed(item);
                }
            }
        }

        //wait for all loading
        while (_needLoadResCount > 0)
        {
            yield return new WaitForFixedUpdate();
        }

        yield return null;
    }

    public override void ReleaseAsset()
    {
        // Only the host bundles stay loaded between runs. Guest and audio bundles are unloaded in
        // their callbacks right after use.
        ResourcesManager.Instance.UnLoad(_maoxiaoshuaiItem);
        ResourcesManager.Instance.UnLoad(_maoxiaomeiItem);

        base.ReleaseAsset();
    }

    public override void ReleaseListener()
    {
        base.ReleaseListener();
        BroadcastManager.RemoveListener(EGAMEEVENT.EVENT_WELCOMTALK_CAMERAMOVE_COMPLETE, WelcomeCameraMove);
        BroadcastManager.RemoveListener<int>(EGAMEEVENT.TEST_GUEST_APPER, TestGuestApper);

        BroadcastManager.RemoveListener(EGAMEEVENT.EVENT_UIEND_HOME_BTN, OnHomeBtnClick);
        BroadcastManager.RemoveListener(EGAMEEVENT.EVENT_UIEND_AGAIN_BTN, OnPlayAgainBtnClick);
        BroadcastManager.RemoveListener(EGAMEEVENT.EVENT_UICAKEALBUM_OPEN, OnCakeAlbumBtnClick);
        BroadcastManager.RemoveListener(EGAMEEVENT.EVENT_UIEND_SHARE_BTN, OnShareBtnClick);
    }

    /// <summary>
    /// Test hook that forces a specific guest. guestId indexes _guestName, so it must be 0 to 5.
    /// The load goes straight to ResourcesManager and does not touch the pending count Prepare
    /// waits on.
    /// </summary>
    private void TestGuestApper(int guestId)
    {
        StopAllCoroutines();

        _guestIndex = guestId;
        AssetItem item = (new AssetItem("char/" + _guestName[guestId], _guestName[guestId])).
            SetHotUpdate(true).SetFinishCallBack(LoadGuestTest);
        ResourcesManager.Instance.Load(item);
    }

    #region 加载资源
    /// <summary>
    /// Routes a loaded character by the first asset name: the two hosts replace any earlier
    /// instance and keep their item, and any other name is treated as the guest.
    /// </summary>
    private void LoadCharDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.success)
        {
            _needLoadResCount--;
            string assetName = item.AssetNameList[0];
            // Instantiated under this step's transform, then hidden at the end of this method
            // until a scene shows it.
            GameObject charObj = GameObject.Instantiate(item.AssetObjectDic[assetName], this.transform) as GameObject;
            if (assetName.Equals("maoxiaoshuai"))
            {
                if (_maoxiaoshuai != null)
                {
                    GameObject.Destroy(_maoxiaoshuai.gameObject);
                }
                charObj.name = "maoxiaoshuai";
                _maoxiaoshuaiItem = item;
                _maoxiaoshuai = charObj.GetComponent<CharacterCameObject>();

            }
            else if (assetName.Equals("maoxiaomei"))
            {
                if (_maoxiaomei != null)
                {
                    GameObject.Destroy(_maoxiaomei.gameObject);
                }
                charObj.name = "maoxiaomei";
                _maoxiaomeiItem = item;
                _maoxiaomei = charObj.GetComponent<CharacterCameObject>();
            }
            else
            {
                if (_guest != null)
                {
                    GameObject.Destroy(_guest.gameObject);
                }

                _guest = charObj.GetComponent<CharacterCameObject>();

                // The guest bundle is released as soon as the instance exists. The host bundles
                // are released later, in ReleaseAsset.
                ResourcesManager.Instance.UnLoad(item);
            }
            charObj.SetActive(false);
        }
    }

    private void LoadAudioDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.success)
        {
            if (item.AssetBundleName.Equals("sound/step0"))
            {
                if (_welcomeTalk == null)
                {
                    // Filled in _welcomeTalkName order so that WelcomeTalk can use fixed indices.
                    // The null check keeps the clips from the first load if this callback fires
                    // again.
                    _welcomeTalk = new AudioClip[_welcomeTalkName.Length];
                    for (int i = 0; i < _welcomeTalk.Length; i++)
                    {
                        AudioClip ac = item.AssetObjectDic[_welcomeTalkName[i]] as AudioClip;
                        _welcomeTalk[i] = ac;
                    }
                }
            }
            else if (item.AssetBundleName.Equals("sound/step8"))
            {
                if (_eatTalk == null)
                {
                    // Keyed by clip name, so lookups such as "s8_t2_" plus the guest index match
                    // the names built in Prepare.
                    _eatTalk = new Dictionary<string, AudioClip>();
                    for (int i = 0; i < item.AssetNameList.Count; i++)
                    {
                        AudioClip ac = item.AssetObjectDic[item.AssetNameList[i]] as AudioClip;
                        _eatTalk.Add(item.AssetNameList[i], ac);
                    }

                }
            }

            _needLoadResCount--;
            ResourcesManager.Instance.UnLoad(item);
        }
        else
        {
            Debug.Log(StepName + "加载音频资源失败");
        }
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
        {
            Debug.Log(StepName + "加载音频资源失败");
        }
    }

    /// <summary>
    /// Test-path counterpart of LoadCharDone plus UIWaitingAppeared: it replaces the guest, places
    /// it at charPosition3 hidden, and restarts the eat camera sequence.
    /// </summary>
    private void LoadGuestTest(AssetItem item)
    {
        if (_guest != null)
        {
            GameObject.Destroy(_guest.gameObject);
            _guest = null;
        }

        string assetName = item.AssetNameList[0];
        // Unlike LoadCharDone, the instance is created without a parent.
        GameObject guestObj = GameObject.Instantiate(item.AssetObjectDic[assetName]) as GameObject;
        _guest = guestObj.GetComponent<CharacterCameObject>();

        Transform charPosTra = (Transform)_isLandScreen.ArchorDic["charPosition3"];
        _guest.transform.position = charPosTra.position;
        // Rotates relative to the guest's current rotation by the sum of the anchor's and the
        // guest's own Euler angles.
        _guest.transform.Rotate(charPosTra.transform.rotation.eulerAngles +
            _guest.transform.rotation.eulerAngles);
        _guest.transform.localScale = charPosTra.transform.localScale;
        _guest.gameObject.SetActive(false);

        StopAllCoroutines();
        StartCoroutine(EatCakeCameraMove());
    }

    #endregion

    #region 欢迎界面
    private void MainMenuOpend(UIBase uibase)
    {
        ((UIMainMenu)uibase).InitWelComeStep();
    }

    private void UILoadingAppeared(UIBase uibase)
    {
        // The Loading UI calls UILoadingClosed once its progress fills. The broadcast that follows
        // pushes the progress straight to 100.
        UILoading ui = (UILoading)uibase;
        ui.CloseWhenProgressFilled(UILoadingClosed);
        BroadcastManager.Broadcast<int>(EGAMEEVENT.EVENT_UILODING_REDPROGRESS, 100);

    }
    private void UILoadingClosed()
    {
        WelcomeCameraMove();
    }

    /// <summary>
    /// Snaps the main camera to CameraPosition0, copying the field of view from the Camera on that
    /// anchor. It then tweens position over 2.5 s and rotation over 2 s toward CameraPosition1.
    /// WelcomeTalk waits the same 2.5 s before its first line.
    /// </summary>
    private void WelcomeCameraMove()
    {
        _maoxiaoshuai.gameObject.SetActive(true);
        _maoxiaomei.gameObject.SetActive(true);

        Transform screenPos = (Transform)_isLandScreen.ArchorDic["CameraPosition0"];

        Camera cam = screenPos.GetComponent<Camera>();
        GameManager.Instance.MainCamera.transform.position = screenPos.transform.position;
        GameManager.Instance.MainCamera.transform.rotation = screenPos.transform.rotation;
        GameManager.Instance.MainCamera.fieldOfView = cam.fieldOfView;

        float moveTime = 2f;
        Transform screenPos1 = (Transform)_isLandScreen.ArchorDic["CameraPosition1"];
        Tweener moveTweener = GameManager.Instance.MainCamera.transform.DOMove(screenPos1.transform.position, moveTime + 0.5f);
        // Stored so QuitStep can kill the tweens if the step ends mid-move.
        _welcomeTweens.Add(moveTweener);

        Quaternion qua = Quaternion.Euler(screenPos1.transform.rotation.eulerAngles);
        Tweener rotaTweener = GameManager.Instance.MainCamera.transform.DORotateQuaternion(qua, moveTime);
        _welcomeTweens.Add(rotaTweener);

        // This method can be reached from the loading close and from the camera-move event, and
        // stopping coroutines first keeps only one talk sequence running.
        StopAllCoroutines();
        StartCoroutine(WelcomeTalk(moveTime + 0.5f));
    }

    IEnumerator WelcomeTalk(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        // PlayAnimation returns the clip length used as the wait. Clip 1 is timed with the length
        // of BeginTalk2, which is read but not played here.
        float shuaiTalkTime1 = _maoxiaoshuai.PlayAnimation(ECHARANIMATION.BeginTalk1);
        float shuaiTalkTime2 = _maoxiaoshuai.GetAnimationLength(ECHARANIMATION.BeginTalk2);
        AudioManager.Instance.PlaySound(_welcomeTalk[0]);

        yield return new WaitForSeconds(shuaiTalkTime1);
        AudioManager.Instance.PlaySound(_welcomeTalk[1]);

        yield return new WaitForSeconds(shuaiTalkTime2);
        float meiTalkTime = _maoxiaomei.PlayAnimation(ECHARANIMATION.BeginTalk1);
        AudioManager.Instance.PlaySound(_welcomeTalk[2]);

        yield return new WaitForSeconds(meiTalkTime);

        float time = 1.5f;
        // Moves the camera by a relative 180 units along Y over 1.5 s, and the next line waits
        // that same time.
        GameManager.Instance.MainCamera.transform.DOBlendableMoveBy(new Vector3(0, 180, 0), time);
        yield return new WaitForSeconds(time);

        StartCoroutine(WelcomeWaitingTalk(3));

        BroadcastManager.Broadcast<bool>(EGAMEEVENT.EVENT_WELCOMTALK_CAMERA_SHAKE, true);
    }

    /// <summary>
    /// Every 5 s it plays a prompt unless paused, alternating clip 3 and clip 4 (3, 4, 3, ...).
    /// While paused, the index stays the same. Each round starts a fresh copy of itself, so only
    /// StopAllCoroutines ends the loop.
    /// </summary>
    IEnumerator WelcomeWaitingTalk(int talkIndex)
    {
        yield return new WaitForSeconds(5);
        if (!_uiOnPause)
        {
            AudioManager.Instance.PlaySound(_welcomeTalk[talkIndex]);
            if (talkIndex == 3)
            {
                talkIndex++;
            }
            else
            {
                talkIndex = 3;
            }
        }

        StartCoroutine(WelcomeWaitingTalk(talkIndex));
    }
    #endregion

    #region 开始吃蛋糕 
    private void UIWaitingAppeared(UIBase uibase)
    {
        // Places the guest hidden at charPosition3. EatCakeCameraMove shows it later, once the
        // camera is in place.
        Transform charPosTra = (Transform)_isLandScreen.ArchorDic["charPosition3"];
        _guest.transform.position = charPosTra.position;
        _guest.transform.Rotate(charPosTra.transform.rotation.eulerAngles +
            _guest.transform.rotation.eulerAngles);
        _guest.transform.localScale = charPosTra.transform.localScale;
        _guest.gameObject.SetActive(false);

        if (_cakeGob != null)
        {
            Transform cakeArchor = (Transform)_isLandScreen.ArchorDic["CakeArchor"];
            _cakeGob.transform.position = cakeArchor.position;
            _cakeGob.transform.rotation = cakeArchor.rotation;
            // The cake takes the anchor's pose but a fixed unit scale.
            _cakeGob.transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            Debug.LogError("未指定模具ID");
        }
        UIManager.Instance.OpenUI(EUITYPE.EatCake, (uibase) => UIEatCakeAppeared(uibase));
    }

    private void UIEatCakeAppeared(UIBase uibase)
    {
        // Invoke calls the method by name after 1 s, so the string must match HideUIWaiting
        // exactly.
        Invoke("HideUIWaiting", 1);
    }

    private void HideUIWaiting()
    {
        UIManager.Instance.CloseUI(EUITYPE.Waiting);
        StartCoroutine(EatCakeCameraMove());
    }

    /// <summary>
    /// The first broadcast sends false and the last sends true, bracketing the scripted intro.
    /// Guests 4 and 5 start from the default camera anchor and fly to their own camera point after
    /// the host's line. Other guests start at their own camera point when they have one, and
    /// otherwise at the default anchor.
    /// </summary>
    IEnumerator EatCakeCameraMove()
    {
        BroadcastManager.Broadcast<bool>(EGAMEEVENT.EVENT_UIEATCAKE_CANTAPP, false);
        _maoxiaoshuai.PlayAnimation(ECHARANIMATION.Idle);
        _maoxiaomei.PlayAnimation(ECHARANIMATION.Idle);

        Transform cameraPosDef = null;
        if (_guestIndex == 5 || _guestIndex == 4)
        { }
        else
        {
            cameraPosDef = _guest.EatCakeCameraTra;
        }

        if (cameraPosDef == null)
        {
            cameraPosDef = (Transform)_isLandScreen.ArchorDic["CameraPosCuestDef"];
        }
        Camera cam = cameraPosDef.GetComponent<Camera>();
        GameManager.Instance.MainCamera.transform.position = cameraPosDef.transform.position;
        GameManager.Instance.MainCamera.transform.rotation = cameraPosDef.transform.rotation;
        GameManager.Instance.MainCamera.fieldOfView = cam.fieldOfView;

        Transform cameraPos3 = (Transform)_isLandScreen.ArchorDic["CameraPosition3"];

        float shuaiTalkTime = _maoxiaoshuai.PlayAnimation(ECHARANIMATION.EndTalk);
        AudioManager.Instance.PlaySound(_eatTalk[_eatTalkHead + "1"]);

        yield return new WaitForSeconds(shuaiTalkTime);

        if (_guestIndex == 5)
        {
            if (_guest.EatCakeCameraTra != null)
            {
                cameraPosDef = _guest.EatCakeCameraTra;
            }

            // For guest 5: a 1 s move to the guest camera, then 1 s of waiting, then the guest
            // appears, then a 5 s move to CameraPosition3 that starts after a 1.5 s delay.
            StartCoroutine(MoveCamera(cameraPosDef, 1f, 0));
            yield return new WaitForSeconds(1);
            _guest.gameObject.SetActive(true);
            float aniTime = _guest.PlayAnimation(ECHARANIMATION.Appear);
            StartCoroutine(MoveCamera(cameraPos3, 5, 1.5f));
        }
        else if (_guestIndex == 4)
        {
            if (_guest.EatCakeCameraTra != null)
            {
                cameraPosDef = _guest.EatCakeCameraTra;
            }

            StartCoroutine(MoveCamera(cameraPosDef, 1f, 0));
            yield return new WaitForSeconds(1);
            _guest.gameObject.SetActive(true);
            float aniTime = _guest.PlayAnimation(ECHARANIMATION.Appear);
            // The delay before the move to CameraPosition3 comes from the guest's
            // EatCakeCameraMoveTime, replacing the animation length returned just above.
            aniTime = _guest.EatCakeCameraMoveTime;
            float appearWaitTime = aniTime;
            StartCoroutine(MoveCamera(cameraPos3, 4, appearWaitTime));
        }
        else
        {
            _guest.gameObject.SetActive(true);
            float aniTime = _guest.PlayAnimation(ECHARANIMATION.Appear);
            aniTime = _guest.EatCakeCameraMoveTime;
            float appearWaitTime = aniTime;
            StartCoroutine(MoveCamera(cameraPos3, 3, appearWaitTime));
        }

        // The wait uses the full Appear length, so the next talk does not start until the appear
        // animation has finished, even while MoveCamera is still tweening.
        yield return new WaitForSeconds(_guest.GetAnimationLength(ECHARANIMATION.Appear));

        float meiTalkTime = _maoxiaomei.PlayAnimation(ECHARANIMATION.EndTalk);
        // Per-guest clips: guest 2 plays "s8_t2_2" here and "s8_t3_2" next.
        AudioManager.Instance.PlaySound(_eatTalk["s8_t2_" + _guestIndex.ToString()]);

        yield return new WaitForSeconds(meiTalkTime);

        AudioManager.Instance.PlaySound(_eatTalk["s8_t3_" + _guestIndex.ToString()]);
        float guestTalkTime2 = _guest.PlayAnimation(ECHARANIMATION.Talk);

        yield return new WaitForSeconds(guestTalkTime2);

        float guestTalkTime3 = _guest.PlayAnimation(ECHARANIMATION.Praise);

        yield return new WaitForSeconds(guestTalkTime3);

        BroadcastManager.Broadcast<bool>(EGAMEEVENT.EVENT_UIEATCAKE_CANTAPP, true);
        StartCoroutine(EatStepTipTalk(4));

    }

    /// <summary>
    /// Starts position and rotation tweens of equal length after the delay. It does not wait for
    /// them to finish, and unlike the welcome tweens they are not stored.
    /// </summary>
    IEnumerator MoveCamera(Transform cam, float time, float delay)
    {
        yield return new WaitForSeconds(delay);
        GameManager.Instance.MainCamera.transform.DOMove(cam.transform.position, time);
        Quaternion qua = Quaternion.Euler(cam.transform.rotation.eulerAngles);
        GameManager.Instance.MainCamera.transform.DORotateQuaternion(qua, time);

        yield return null;
    }

    /// <summary>
    /// A 7 s cycle: 3 s wait, a tip unless paused, then 4 s more. The tips alternate between
    /// "s8_t4" and "s8_t5", and the index stays the same while paused.
    /// </summary>
    IEnumerator EatStepTipTalk(int talkIndex)
    {
        yield return new WaitForSeconds(3);
        if (!_uiOnPause)
        {
            AudioManager.Instance.PlaySound(_eatTalk[_eatTalkHead + talkIndex.ToString()]);
            if (talkIndex == 4)
            {
                talkIndex++;
            }
            else
            {
                talkIndex = 4;
            }

        }
        yield return new WaitForSeconds(4);

        StartCoroutine(EatStepTipTalk(talkIndex));
    }


    #endregion

    #region    UI管理

    private void OnHomeBtnClick()
    {
        // _switchStepAble lets only the first click switch steps. The cake is abandoned before the
        // switch is broadcast.
        if (_switchStepAble)
        {
            _switchStepAble = false;
            _mainCake.AbandonCake();
            BroadcastManager.Broadcast<EGAMESTEP>(EGAMEEVENT.SWITCH_GAMESTEP, EGAMESTEP.WelComeStep);
        }

    }
    private void OnPlayAgainBtnClick()
    {
        if (_switchStepAble)
        {
            _switchStepAble = false;
            _mainCake.AbandonCake();
            BroadcastManager.Broadcast<EGAMESTEP>(EGAMEEVENT.SWITCH_GAMESTEP, EGAMESTEP.MakeCake);
            // Records an analytics event for the replay.
            UmengHandle.Instance.Event(UmengEvent.game_10_replay);
        }
    }
    private void OnCakeAlbumBtnClick()
    {
        UIManager.Instance.OpenUI(EUITYPE.CakeAlbum, (uI) => SetCakeAlbumCallback(uI));
        UmengHandle.Instance.Event(UmengEvent.game_10_myworks);
    }
    private void OnShareBtnClick()
    {
        UIManager.Instance.OpenUI(EUITYPE.SharePanel, (uI) => SetShareData(uI));
        UmengHandle.Instance.Event(UmengEvent.game_10_share);
    }

    /// <summary>
    /// Shared by both steps' pause events, registered in BeginStep for whichever step is active.
    /// </summary>
    private void UIOnPause(bool isPause)
    {
        _uiOnPause = isPause;
    }

    private void SetShareData(UIBase uI)
    {
        StartCoroutine(GetMyWork(uI));
    }
    IEnumerator GetMyWork(UIBase uI)
    {
        // The returned list holds the file path at index 0 and the sprite at index 1.
        ArrayList list = MyWorkFile.Instance.GetLastMyWork();
        string filepath = list[0] as string;
        Sprite mywork = list[1] as Sprite;

        UISharePanel uISharePanel = (UISharePanel)uI;
        uISharePanel.Init(filepath, mywork);

        yield return new WaitForFixedUpdate();
    }
    private void SetCakeAlbumCallback(UIBase uI)
    {
        UICakeAlbum cakealbum = (UICakeAlbum)uI;
        // Tells the album it was opened from the eat step.
        cakealbum.SetEntrance(null, "FromEat");
    }
    #endregion
}
