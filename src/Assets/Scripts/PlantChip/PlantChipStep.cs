/*
 * Runs the step where the player picks one of five chips and plants copies on the cake. Prepare
 * loads the cake if none exists, the chip, plate and decoration models, and the guide and
 * chip-name sounds. It counts each request in _needLoadResCount and waits until the callbacks
 * bring that count to zero. BeginStep then places the camera, cake and decoration at scene
 * anchors, opens the UI and subscribes to UI events. Selection events set the chip index and
 * clicks on chip colliders plant copies. The home, back and next buttons switch step once, guarded
 * by _switchStepAble. QuitStep unsubscribes and destroys what the loaders created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityFramework;
using Object = UnityEngine.Object;

public class PlantChipStep : GameStepBase
{
    private AudioClip[] _guideAuido;
    private AudioClip[] _chipsNameAudio;
    /// <summary>
    /// Single guide clip name; loadSoundAssetDone reads only its first entry.
    /// </summary>
    private static readonly string[] guideNames = new string[]{ "s6_g1" };

    /// <summary>
    /// Shared static set by Prepare; BeginStep reads its ArchorDic anchors, so Prepare must run
    /// first.
    /// </summary>
    public static StepScreenArchor GameScreen3;

    private ChipGameObject[] _chips;
    private GameObject _plate;

    private CakeGameObject _cakeGob;
    MotionComponent _stepDecorate;

    private AssetItem _chipAsset;
    private AssetItem _stepDecorateAsset;
    private AssetItem _soundAsset;

    /// <summary>
    /// Index into _chips of the chosen chip; -1 means none is chosen, which blocks planting in
    /// OnClick.
    /// </summary>
    private int _seletedIndex;

    /// <summary>
    /// Chip sound names are this prefix plus a 1-based index, so chip 0 maps to s6_n0_1 and chip 4
    /// maps to s6_n0_5.
    /// </summary>
    private readonly string _chipsSoundHead = "s6_n0_";
    public override void BeginStep(Cake cake)
    {
        base.BeginStep(cake);
        // Reset each time the step begins, so a chip chosen on a previous visit is not planted
        // before a new selection.
        _seletedIndex = -1;
        GameScreen3.gameObject.SetActive(true);
        Transform target = GameScreen3.ArchorDic["Step7_Camera"];
        Camera camera = target.GetComponent<Camera>();
        // The main camera copies the anchor camera's position, rotation and field of view; the
        // anchor camera itself is only read.
        GameManager.Instance.MainCamera.transform.position = target.transform.position;
        GameManager.Instance.MainCamera.transform.rotation = target.transform.rotation;
        GameManager.Instance.MainCamera.fieldOfView = camera.fieldOfView;
        
        if (_cakeGob != null)
        {
            _mainCake.SetCakeGameObject(_cakeGob);
            _cakeGob.gameObject.SetActive(true);
            Transform cake_archor = GameScreen3.ArchorDic["CakeArchor"];
            _cakeGob.transform.position = cake_archor.position;
            _cakeGob.transform.rotation = cake_archor.rotation;
        }
        else
        {
            Debug.LogError("未指定模具ID");
        }
        
        Transform step_archor = GameScreen3.ArchorDic["Step7_DecArchor"];
        _stepDecorate.transform.position = step_archor.position;
        _stepDecorate.gameObject.SetActive(true);
        
        // LoadUIDone hands the chip and plate models to the UI, so _chips and _plate must already
        // be loaded by Prepare.
        UIManager.Instance.OpenUI(EUITYPE.PlantChip, LoadUIDone);
        
        // QuitStep removes these four subscriptions one for one.
        BroadcastManager.AddListener<int>((ushort) EventType.GAME_8_ASSET_SELECTED, OnChipSeleted);
        BroadcastManager.AddListener((ushort) EventType.GAME_8_ASSET_HOME, OnHomeClick);
        BroadcastManager.AddListener((ushort) EventType.GAME_8_ASSET_LASTSTEP, OnLastStepClick);
        BroadcastManager.AddListener((ushort) EventType.GAME_8_ASSET_NEXTSTEP, OnNextStepClick);
    }

    public override void QuitStep()
    {
        base.QuitStep();
        UIManager.Instance.CloseUI(EUITYPE.PlantChip);
        
        BroadcastManager.RemoveListener<int>((ushort) EventType.GAME_8_ASSET_SELECTED, OnChipSeleted);
        BroadcastManager.RemoveListener((ushort) EventType.GAME_8_ASSET_HOME, OnHomeClick);
        BroadcastManager.RemoveListener((ushort) EventType.GAME_8_ASSET_LASTSTEP, OnLastStepClick);
        BroadcastManager.RemoveListener((ushort) EventType.GAME_8_ASSET_NEXTSTEP, OnNextStepClick);
        // Clip audio data is unloaded before the array is dropped, so the next Prepare requests
        // the sound asset again.
        if (_chipsNameAudio != null)
        {
            for (int i = 0; i < _chipsNameAudio.Length; i++)
            {
                _chipsNameAudio[i].UnloadAudioData();
            }
        }

        _chipsNameAudio = null;
        // Clearing _chips and _plate makes the next Prepare request the model asset again.
        for (int i = 0; i < _chips.Length; i++)
        {
            Destroy(_chips[i].gameObject);
        }

        _chips = null;
        _guideAuido = null;
        Destroy(_plate);
        _plate = null;
        
        if (_stepDecorate != null)
        {
            Destroy(_stepDecorate.gameObject);
        }
    }

    public override IEnumerator Prepare(object customPar = null)
    {
        GameScreen3 = GameManager.Instance.GameScreen3;
        if (GameScreen3 == null)
        {
            Debug.LogError(StepName + "获取场景失败");
        }
        // A cake object from earlier steps is reused and parented under this step. Only when none
        // exists is one loaded by mould id with a cake prefix; for example, id 2 loads cake/cake2.
        _cakeGob = GameManager.Instance.MainCake.CakeGameObject;
        if(_cakeGob == null)
        {
            string mouldId = GameManager.Instance.MainCake.MouldId;
            if (!String.IsNullOrEmpty(mouldId))
            {
                mouldId = "cake" + mouldId;
                AssetItem cake = new AssetItem("cake/" + mouldId, new string[] { mouldId }).SetHotUpdate(true).SetFinishCallBack(LoadCakeDone);
                // Every Load is counted and each success callback decrements the count, so the
                // wait loop below ends only after all requested loads succeed.
                _needLoadResCount++;
                ResourcesManager.Instance.Load(cake);
            }
        }
        else
        {
             _cakeGob.transform.SetParent(transform);
        }
        // Models are requested when any of the three is missing; loadChipAssetDone creates only
        // the missing ones, so existing objects are kept.
        if (_chips == null|| _plate == null || _stepDecorate == null)
        {
            if (_chipAsset == null)
            {
                List<string> mesh = new List<string>(ChipGameObject.ChipNames);
                mesh.Add("chipPlate");
                mesh.Add("step7_decorate");
                _chipAsset =
                    new AssetItem("gameobject/step7", mesh.ToArray()).SetHotUpdate(true).SetFinishCallBack(loadChipAssetDone);
            }
            _needLoadResCount++;
            ResourcesManager.Instance.Load(_chipAsset);

        }
        
        if (_guideAuido == null || _chipsNameAudio == null)
        {
            if (_soundAsset == null)
            {
                List<string> sounds = new List<string>();
                sounds.AddRange(guideNames);
                for (int i = 0; i < ChipGameObject.ChipNames.Length; i++)
                {
                    sounds.Add(string.Format(_chipsSoundHead+(i+1).ToString()));
                }
                _soundAsset = new AssetItem("sound/step6", sounds.ToArray()).SetHotUpdate(true).SetFinishCallBack(loadSoundAssetDone);
            }
            _needLoadResCount++;
            ResourcesManager.Instance.Load(_soundAsset);
        }
        UIManager.Instance.LoadUI(EUITYPE.PlantChip);
        // Polls once per fixed update until every counted load has finished, then yields one more
        // frame.
        while (_needLoadResCount > 0)
        {
            yield return new WaitForFixedUpdate();
        }
        yield return null;
    }

    public override void ReleaseAsset()
    {
        base.ReleaseAsset();
        ResourcesManager.Instance.UnLoad(_chipAsset);
        ResourcesManager.Instance.UnLoad(_stepDecorateAsset);
        ResourcesManager.Instance.UnLoad(_soundAsset);
        
    }

    public override void Finish()
    {
        // Finish, home and back each clear this flag, so whichever runs first wins and later calls
        // here do nothing until it is set again.
        if (_switchStepAble)
        {
            _switchStepAble = false;
            base.Finish();
            _mainCake.SetCakeGameObject(_cakeGob);
            //跳转至下一个流程
            BroadcastManager.Broadcast((ushort) EventType.GAME_STEPSTATE, EGAMESTEP.COLOURING);
            // Reports the 1-based chip number, so index 2 sends 3 and no selection (-1) sends 0.
            string param1 = (_seletedIndex + 1).ToString();
            UmengHandle.Instance.Event(UmengEvent.game_8_candy,param1);
        }
    }

    void loadChipAssetDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.success)
        {
            // Each chip is instantiated from the asset by name, parented under this step and
            // hidden. _chips keeps the ChipNames order so selection indices line up.
            if (_chips == null)
            {
                _chips = new ChipGameObject[ChipGameObject.ChipNames.Length];
                for (int i = 0; i < ChipGameObject.ChipNames.Length; i++)
                {
                    GameObject chipObj = (GameObject)Instantiate(item.AssetObjectDic[ChipGameObject.ChipNames[i]]);
                    GameObjectTool.ReplaceNameWithoutClone(chipObj);
                    chipObj.transform.SetParent(transform);
                    var chip = chipObj.GetComponent<ChipGameObject>();
                    _chips[i] = chip;
                    chip.gameObject.SetActive(false);
                }
            }
            
            if (_plate == null)
            {
                _plate = (GameObject)Instantiate(item.AssetObjectDic["chipPlate"]);
                GameObjectTool.ReplaceNameWithoutClone(_plate);
                _plate.transform.SetParent(transform);
                _plate.SetActive(false);
            }
            
            if (_stepDecorate == null)
            {
                var step7Decorate = (GameObject)Instantiate(item.AssetObjectDic["step7_decorate"]);
                GameObjectTool.ReplaceNameWithoutClone(step7Decorate);
                step7Decorate.transform.SetParent(transform);
                // Only the decoration's MotionComponent is kept; OnClick forwards clicks on any
                // motion object to it.
                _stepDecorate = step7Decorate.GetComponent<MotionComponent>();
                step7Decorate.SetActive(false);
            }
            
            _needLoadResCount--;
        }
        else
        {
            Debug.LogError(StepName+"加载资源失败");
        }
    }

    void LoadCakeDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.success)
        {
            if (_cakeGob != null)
            {
                Destroy(_cakeGob.gameObject);
                _cakeGob = null;
            }
            GameObject cp = (GameObject)Instantiate(item.AssetObjectDic[item.AssetNameList[0]]);
            GameObjectTool.ReplaceNameWithoutClone(cp);
            cp.transform.SetParent(transform);
            _cakeGob = cp.GetComponent<CakeGameObject>();
            // New cakes start with brush and cover index 0 and stay hidden until BeginStep
            // activates them. The asset is unloaded once the copy exists.
            _cakeGob.SetBrushCakeIndex(0);
            _cakeGob.SetCakeCoverIndex(0);
            _cakeGob.gameObject.SetActive(false);
            _needLoadResCount--;
            ResourcesManager.Instance.UnLoad(item);
        }
        else
        {
            Debug.LogError(StepName + "加载资源失败");
        }
    }

    void LoadUIDone(UIBase ui)
    {
        UIPlantChip plD = (UIPlantChip) ui;
        plD.SetMesh(_chips,_plate);
        // The guide UI opens only after the chip UI is ready, and its callback sets up the first
        // guide clip.
        UIManager.Instance.OpenUI(EUITYPE.Guide, UIGuideAppeared);
    }

    void UIGuideAppeared(UIBase uibase)
    {
        UIGuide guide = (UIGuide) uibase;
        guide.SetGuideInfo(EStep, 0, _guideAuido[0]);
        // Guide index moves to 0 here, to 1 on chip selection and to 2 after a plant.
        CurrentGuideIndex = 0;
    }

    void LoadStepAssetDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.success)
        {
            _needLoadResCount--;

        }
        else
        {
            Debug.LogError(StepName+"加载资源失败");
        }
    }
    
    void loadSoundAssetDone(AssetItem item)
    {
        if (item.AssetStage == EASSETSTAGE.success)
        {
            if (_guideAuido == null)
            {
                _guideAuido = new AudioClip[1];
                AudioClip g1 = item.AssetObjectDic[guideNames[0]] as AudioClip;
                _guideAuido[0] = g1;
            }

            if (_chipsNameAudio == null)
            {
                _chipsNameAudio = new AudioClip[ChipGameObject.ChipNames.Length];
                for (int i = 0; i < _chipsNameAudio.Length; i++)
                {
                    AudioClip ac = item.AssetObjectDic[_chipsSoundHead+(i+1).ToString()] as AudioClip;
                    _chipsNameAudio[i] = ac;
                }
            }
                
            _needLoadResCount--;
        }
        else
        {
            Debug.LogError(StepName+" 加载音频资源失败");
        }
    }
    

    private void OnChipSeleted(int index)
    {
        _seletedIndex = index;
        CurrentGuideIndex = 1;
        // For this mould a mask is shown and then hidden after three seconds, unless a plant hides
        // it sooner.
        if (_mainCake.MouldId.Equals("06"))
        {
            BroadcastManager.Broadcast((ushort)EventType.GAME_8_CARMASK, true);
            Invoke("HiddenCarMask",3);
        }
        // Plays the selected chip's name clip; the index must fall within the five loaded clips.
        AudioManager.Instance.PlaySound(_chipsNameAudio[index]);
    }

    public override void OnClick(Vector2 clickPos)
    {
        Vector3 clickPointRelative = Vector3.zero;
        // Fills clickPointRelative, whose x and z place the planted chip below.
        var cakeRoot = RayHitTransform(clickPos, ref clickPointRelative);
        if (cakeRoot != null)
        {
            if (cakeRoot.tag.Contains("chipCollider"))
            {
                if (_seletedIndex >= 0)
                {
                    // A new copy of the selected chip is made under the cake's chip root for the
                    // hit collider, so the template in _chips stays unchanged. Planting uses the
                    // hit x and z with the root's height.
                    GameObject chipItem = GameObject.Instantiate(_chips[_seletedIndex].ChipModel(),_cakeGob.GetChipRoot(cakeRoot));
                    Vector3 plantPos = new Vector3(clickPointRelative.x, chipItem.transform.parent.position.y, clickPointRelative.z);
                    _cakeGob.PlantChip(chipItem, plantPos);
                    CurrentGuideIndex = 2;
                    // Cancelling the pending timer before hiding stops a second hide broadcast
                    // from firing later.
                    CancelInvoke("HiddenCarMask");
                    HiddenCarMask();
                    BroadcastManager.Broadcast((ushort) EventType.GAME_8_ASSETS_IN);
                }
            }
            else if(cakeRoot.GetComponent<MotionComponent>() != null)
            {
                // The click goes to the step decoration, not to the hit object's own component.
                _stepDecorate.OnClick(clickPos);
            }
        }
    }

    public override void OnPress(Vector2 clickPos)
    {
    }

    void OnHomeClick()
    {
        if (_switchStepAble)
        {
            _switchStepAble = false;
            _mainCake.AbandonCake();
            BroadcastManager.Broadcast((ushort) EventType.GAME_STEPSTATE, EGAMESTEP.HOME);
            UmengHandle.Instance.Event(UmengEvent.game_home);
        }
    }

    void OnLastStepClick()
    {
        if (_switchStepAble)
        {
            _switchStepAble = false;
            // Going back drops the chips planted on the cake and returns to the MOUND step.
            _mainCake.AbandonChip();
            BroadcastManager.Broadcast((ushort) EventType.GAME_STEPSTATE, EGAMESTEP.MOUND);
            UmengHandle.Instance.Event(UmengEvent.game_back, "4");
        }
    }

    void OnNextStepClick()
    {
        Finish();

    }
    
    void HiddenCarMask()
    {
        BroadcastManager.Broadcast((ushort)EventType.GAME_8_CARMASK,false);
    }



}
