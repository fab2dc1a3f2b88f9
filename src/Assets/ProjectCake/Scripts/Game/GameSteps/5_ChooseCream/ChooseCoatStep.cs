/*
 * Runs the cream-coat choosing step. Prepare loads what is missing: the cake model if the main
 * cake has none, the cream bag, decoration and effect prefabs, the sounds and the UI. It then
 * waits while _needLoadResCount is above zero, and each successful load callback decrements it.
 * BeginStep places the camera, cake, decoration and effect at anchors in GameScreen3, opens the UI
 * and subscribes to broadcast events; QuitStep unsubscribes and destroys or unloads those objects.
 * Picking a bag plays its name sound, shows the effect, sets the cake cover and starts a 3-second
 * delay before the next guide appears.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityFramework;
public class ChooseCoatStep : GameStepBase
{    
    /// <summary>
    /// Shared screen of named anchor transforms; assigned in Prepare from GameManager and read
    /// throughout BeginStep.
    /// </summary>
    public static StepScreenArchor GameScreen3;

    /// <summary>
    /// 引导音频
    /// </summary>
    private AudioClip[] _guideAuido;
    /// <summary>
    /// LoadSoundAssetDone fills _guideAuido in this order, and UIGuideAppeared plays entry 0.
    /// </summary>
    private static string[] guideNames = new string[] {
        "s5_g1",
    };

    /// <summary>
    /// Prefix for per-bag name sounds: with this default, bag index 0 maps to "s5_n0_1" and index 3
    /// to "s5_n0_4".
    /// </summary>
    [SerializeField]
    private string _cakeSoundHead = "s5_n0_";

    /// <summary>
    /// Indexed by cream bag index; filled by LoadSoundAssetDone and played in OnCreambagSelete.
    /// </summary>
    [SerializeField]
    private AudioClip[] _cakeNameAudio;

    private CakeGameObject _cakeGob;
    private CreambagGameObject _creambag;
    private MotionComponent _stepDecorate;
    private GameObject _chooseCoatEffect;
    private AudioClip _soundAudio;

    /// <summary>
    /// Kept between calls so Prepare reuses the same items and ReleaseAsset can unload them.
    /// </summary>
    private AssetItem _stepDecorateAsset;
    private AssetItem _soundAsset;

    public override void BeginStep(Cake cake)
    {
        base.BeginStep(cake);
        // Cleared so the delayed guide in WaitShowNextStep can fire again after an earlier home or
        // back click cancelled it.
        isCancelCurStep = false;

        GameScreen3.gameObject.SetActive(true);

        //相机摆放
        Transform cameraArchor = GameScreen3.ArchorDic["Step5_Camera"];
        // The anchor's Camera only supplies the field of view; the main camera copies its pose and
        // FOV.
        Camera cam = cameraArchor.GetComponent<Camera>();
        GameManager.Instance.MainCamera.transform.position = cameraArchor.transform.position;
        GameManager.Instance.MainCamera.transform.rotation = cameraArchor.transform.rotation;
        GameManager.Instance.MainCamera.fieldOfView = cam.fieldOfView;

        // _cakeGob stays null when the main cake had no model and no mould id was set, or when the
        // cake load failed.
        if (_cakeGob != null)
        {
            _mainCake.SetCakeGameObject(_cakeGob);
            _cakeGob.gameObject.SetActive(true);
            // -1 is set before any bag is picked; OnCreambagSelete later passes the chosen index.
            _cakeGob.SetCakeCoverIndex(-1);
            Transform archor = GameScreen3.ArchorDic["CakeArchor"];
            _cakeGob.transform.position = archor.position;
            _cakeGob.transform.rotation = archor.rotation;
        }
        else
        {
            Debug.LogError("未指定模具ID");
        }


        Transform _stepDecArchor = GameScreen3.ArchorDic["Step6_DecArchor"];
        _stepDecorate.transform.position = _stepDecArchor.position;
        _stepDecorate.gameObject.SetActive(true);

        Transform _effectArchor = GameScreen3.ArchorDic["Step6_EffectArchor"];
        // The effect stays inactive here; OnCreambagSelete switches it on.
        _chooseCoatEffect.transform.position = _effectArchor.position;


        //设置UIs
        UIManager.Instance.OpenUI(EUITYPE.ChooseCoat,LoadUIDone);

        // Each listener added here has a matching RemoveListener in QuitStep.
        BroadcastManager.AddListener<int>(GameEvent.CreambagSeleteEvent, OnCreambagSelete); 
        BroadcastManager.AddListener(GameEvent.HomeClickEvent, OnHomeClick);
        BroadcastManager.AddListener(GameEvent.LastClickEvent, OnLastStepClick);
        BroadcastManager.AddListener(GameEvent.NextClickEvent, OnNextStepClick);
    }

    public override void QuitStep()
    {
        base.QuitStep();

        UIManager.Instance.CloseUI(EUITYPE.ChooseCoat);
        BroadcastManager.RemoveListener(GameEvent.HomeClickEvent, OnHomeClick);
        BroadcastManager.RemoveListener(GameEvent.LastClickEvent, OnLastStepClick);
        BroadcastManager.RemoveListener(GameEvent.NextClickEvent, OnNextStepClick);
        BroadcastManager.RemoveListener<int>(GameEvent.CreambagSeleteEvent, OnCreambagSelete);

        // Guide clips are only dropped, while name and loop clips also have their audio data
        // unloaded; a later Prepare requests _soundAsset again and its callback refills the null
        // fields.
        _guideAuido = null;
        if(_cakeNameAudio!=null)
        {
            for (int i = 0; i < _cakeNameAudio.Length; i++)
            {
                _cakeNameAudio[i].UnloadAudioData();
            }
        }
        _cakeNameAudio = null;

        // Unity's == null treats destroyed objects as null, so the null checks in
        // LoadStepAssetDone create new instances on the next load.
        if (_creambag != null)
        {
            UnityEngine.Object.Destroy(_creambag.gameObject);
        }

        if (_stepDecorate!=null)
        {
            UnityEngine.Object.Destroy(_stepDecorate.gameObject);
        }

        UnityEngine.Object.Destroy(_chooseCoatEffect);

        if(_soundAudio!=null)
        {
            _soundAudio.UnloadAudioData();
        }
        _soundAudio = null;

    }

    public override System.Collections.IEnumerator Prepare(object customPar = null)
    {
        GameScreen3 = GameManager.Instance.GameScreen3;
        if (GameScreen3 == null)
        { 
            Debug.LogError(StepName+"获取场景失败");
        }

        // Reuses the cake model from an earlier step and reparents it here; otherwise it loads by
        // mould id, so mould "3" loads bundle "cake/cake3" with asset "cake3".
        _cakeGob = GameManager.Instance.MainCake.CakeGameObject;
        if (_cakeGob == null)
        {
            string mouldId =  GameManager.Instance.MainCake.MouldId;
            if(!string.IsNullOrEmpty(mouldId))
            { 
                mouldId = "cake"+ mouldId;
                AssetItem cakeProductAsset = new AssetItem("cake/" + mouldId, new string[] { mouldId }).SetHotUpdate().SetFinishCallBack(LoadCakeDone);
                LoadAssetIfNeed(cakeProductAsset);
            }
        }
        else
        {
            _cakeGob.transform.SetParent(transform);
        }

        if(_creambag == null || _stepDecorate == null|| _chooseCoatEffect)
        {
            if(_stepDecorateAsset==null)
            {
                _stepDecorateAsset = new AssetItem("gameobject/step6",new string[] {
                    "creambag",
                    "step6_decorate",
                    "chooseCoatEffect"
                }).SetHotUpdate().SetFinishCallBack(LoadStepAssetDone);
            }
            LoadAssetIfNeed(_stepDecorateAsset);
        }

        if(_guideAuido == null || _cakeNameAudio==null || _soundAudio == null)
        {
            if(_soundAsset==null)
            {
                // Clip names requested: the guide names, one name sound per bag (s5_n0_1 to
                // s5_n0_4 with CreambagCount 4), then s5_s0; LoadSoundAssetDone reads them by
                // these same names.
                List<string> audios = new List<string>();
                audios.AddRange(guideNames);
                for (int i = 0; i < CreambagGameObject.CreambagCount; i++)
                {
                    audios.Add(string.Format("{0}{1}",_cakeSoundHead,(i+1).ToString()));
                }
                audios.Add("s5_s0");
                _soundAsset = new AssetItem("sound/step5", audios.ToArray()).SetHotUpdate().SetFinishCallBack(LoadSoundAssetDone);
            }

            LoadAssetIfNeed(_soundAsset);
        }

        UIManager.Instance.LoadUI(EUITYPE.ChooseCoat);

        // Polls on each fixed update until every load callback above has decremented the pending
        // count.
        while (_needLoadResCount > 0)
        {
            yield return new WaitForFixedUpdate();
        }

        yield return null;
    }

    public override void ReleaseAsset()
    {
        // The cake item is not unloaded here because LoadCakeDone unloads it right after
        // instantiating.
        ResourcesManager.Instance.UnLoad(_stepDecorateAsset);
        ResourcesManager.Instance.UnLoad(_soundAsset);
         
        base.ReleaseAsset();
    }

    public override void Finish()
    {
        // Finish, home and back all check and clear _switchStepAble, so whichever runs first
        // switches the step and the rest do nothing.
        if (_switchStepAble)
        {
            _switchStepAble = false;

            base.Finish();
             
            //设置桌子上的蛋糕
            _mainCake.SetCakeGameObject(_cakeGob);

            BroadcastManager.Broadcast(GameEvent.SwitchStep2,EGAMESTEP.Step6_ScreenQiugarland);

            // The analytics value is 1-based, so picking bag index 2 sends "3"; with no pick it
            // sends "1".
            string stepName =(_seletedIndex+1).ToString(); 
            UmengHandle.Instance.Event(UmengEvent.game_7_jam, stepName);
        }
    }

    /// <summary>
    /// Home and back set this so a still-pending WaitShowNextStep does not raise the next guide
    /// after leaving the step.
    /// </summary>
    private bool isCancelCurStep = false;
    private System.Collections.IEnumerator WaitShowNextStep()
    { 
        // Three seconds after a pick, it shows the next-step guide arrow and sets guide index 1,
        // unless the step was cancelled.
        yield return new WaitForSeconds(3);

        if(!isCancelCurStep)
        {
            BroadcastManager.Broadcast(GameEvent.ShowNextGuideArvor); 
            CurrentGuideIndex = 1;
        }
    }

    /// <summary>
    /// Stopped on each new pick, home or back, so only the latest pick's delay can finish.
    /// </summary>
    private Coroutine WaitShowNextStep_co;

    /// <summary>
    /// Creates each of the three prefabs only if its field is empty, parents it under this step and
    /// keeps it inactive until BeginStep. It decrements the pending count once for each successful
    /// load.
    /// </summary>
    private void LoadStepAssetDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.success)
        {
            if (_creambag == null)
            {
                GameObject obj = (GameObject)UnityEngine.Object.Instantiate(item.AssetObjectDic["creambag"]);
                GameObjectTool.ReplaceNameWithoutClone(obj);
                obj.transform.SetParent(this.transform);
                _creambag = obj.GetComponent<CreambagGameObject>();
                obj.SetActive(false);
            }

            if (_stepDecorate == null)
            {
                GameObject obj = (GameObject)UnityEngine.Object.Instantiate(item.AssetObjectDic["step6_decorate"]);
                GameObjectTool.ReplaceNameWithoutClone(obj);
                obj.transform.SetParent(this.transform);
                _stepDecorate = obj.GetComponent<MotionComponent>();
                obj.SetActive(false);
            }

            if(_chooseCoatEffect==null)
            {
                GameObject obj = (GameObject)UnityEngine.Object.Instantiate(item.AssetObjectDic["chooseCoatEffect"]);
                GameObjectTool.ReplaceNameWithoutClone(obj);
                obj.transform.SetParent(this.transform);
                _chooseCoatEffect = obj;
                _chooseCoatEffect.SetActive(false);
            }
            _needLoadResCount--;
        }
        else
        {
            Debug.LogError(StepName + "加载资源失败");
        }
    }
     
    /// <summary>
    /// A freshly loaded cake replaces any existing one, and the item is unloaded right after
    /// instantiating.
    /// </summary>
    private void LoadCakeDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.success)
        {
            if (_cakeGob != null)
            {
                UnityEngine.Object.Destroy(_cakeGob.gameObject);
                _cakeGob = null;
            }
            // The prefab is looked up by the first requested name, the "cake" plus mould id string
            // built in Prepare.
            GameObject obj = (GameObject)UnityEngine.Object.Instantiate(item.AssetObjectDic[item.AssetNameList[0]]);
            GameObjectTool.ReplaceNameWithoutClone(obj);
            obj.transform.SetParent(this.transform);
            _cakeGob = obj.GetComponent<CakeGameObject>();
            _cakeGob.gameObject.SetActive(false);
            _needLoadResCount--;
            ResourcesManager.Instance.UnLoad(item);
        }
        else
        {
            Debug.LogError(StepName + "加载资源失败");
        }
    }

    /// <summary>
    /// Chains two UI opens: the coat UI receives the cream bag, then the guide UI opens and plays
    /// guide clip 0.
    /// </summary>
    private void LoadUIDone(UIBase uibase)
    {
        UIChooseCoat ui = (UIChooseCoat)uibase;
        ui.SetMesh(_creambag);

        UIManager.Instance.OpenUI(EUITYPE.Guide, UIGuideAppeared);
    }

    private void UIGuideAppeared(UIBase uibase)
    {
        UIGuide ui = (UIGuide)uibase;
        ui.SetGuideInfo(EStep,0, _guideAuido[0]);
        CurrentGuideIndex = 0;
    }

    /// <summary>
    /// Fills only fields that are still null, so clips kept from an earlier load are not replaced;
    /// the names must match those Prepare requested.
    /// </summary>
    private void LoadSoundAssetDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.success)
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

            if(_cakeNameAudio==null)
            {
                _cakeNameAudio = new AudioClip[CreambagGameObject.CreambagCount];

                for (int i = 0; i < _cakeNameAudio.Length; i++)
                {
                    string audioName = string.Format("{0}{1}", _cakeSoundHead, (i + 1).ToString());
                    AudioClip audio = item.AssetObjectDic[audioName] as AudioClip;
                    _cakeNameAudio[i] = audio;
                }
            }

            if(_soundAudio==null)
            {
                _soundAudio = item.AssetObjectDic["s5_s0"] as AudioClip;
            }
            _needLoadResCount--; 
        }
        else
        {
            Debug.LogError(StepName + " 加载音频资源失败");
        }
    }

    /// <summary>
    /// Raycasts the tap and forwards it to a MotionComponent on the hit transform, such as the
    /// decoration placed in BeginStep.
    /// </summary>
    public override void OnClick(Vector2 clickPos)
    {
        Vector3 pos = Vector3.zero;
        Transform hitTrans = RayHitTransform(clickPos, ref pos);
        if (hitTrans != null)
        {
            MotionComponent step3 = hitTrans.GetComponent<MotionComponent>();

            if (step3 != null)
            {
                step3.OnClick(clickPos);
            }
        }
    }

    /// <summary>
    /// Abandons the cake and returns home; stopping the delay and setting isCancelCurStep both keep
    /// the next guide from appearing.
    /// </summary>
    private void OnHomeClick()
    {
        if (_switchStepAble)
        {
            _switchStepAble = false;

            _mainCake.AbandonCake();

            BroadcastManager.Broadcast(GameEvent.SwitchStep2, EGAMESTEP.Step1_Home);

            if (WaitShowNextStep_co != null)
            {
                StopCoroutine(WaitShowNextStep_co);
            }

            isCancelCurStep = true;

            UmengHandle.Instance.Event(UmengEvent.game_home, null);
        }

    }

    /// <summary>
    /// Same cancellation as home, but it switches to the previous step and reports "3" to
    /// analytics.
    /// </summary>
    private void OnLastStepClick()
    {
        if (_switchStepAble)
        {
            _switchStepAble = false;

            _mainCake.AbandonCake();

            BroadcastManager.Broadcast(GameEvent.SwitchStep2, EGAMESTEP.Step4_ChooseCoat);
            if (WaitShowNextStep_co != null)
            {
                StopCoroutine(WaitShowNextStep_co);
            }
            isCancelCurStep = true;

            UmengHandle.Instance.Event(UmengEvent.game_back, "3");
        }
    }

    private void OnNextStepClick()
    {
        Finish();
    }

    /// <summary>
    /// Chosen bag index, expected in 0 to CreambagCount-1; Finish reports it 1-based.
    /// </summary>
    private int _seletedIndex = 0;
    private void OnCreambagSelete(int index)
    {
        _seletedIndex = index;

        // The broadcast index addresses _cakeNameAudio directly, so it must lie within
        // CreambagCount.
        AudioManager.Instance.PlaySound(_cakeNameAudio[index]);

        CancelGuide();
        if (WaitShowNextStep_co != null)
        {
            StopCoroutine(WaitShowNextStep_co);
        }
        // Deactivating then activating re-enables the effect on every pick, even when it is
        // already showing.
        _chooseCoatEffect.gameObject.SetActive(false);
        _chooseCoatEffect.gameObject.SetActive(true);

        _cakeGob.SetCakeCoverIndex(index);

        AudioManager.Instance.PlaySound(_soundAudio,true);

        WaitShowNextStep_co = StartCoroutine(WaitShowNextStep());
    }

}
