using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityFramework;

/// <summary>
/// 游戏入口：建立场景、各步骤，负责启动流程、步骤切换与触摸分发
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }

    public Camera MainCamera { get; private set; }
    public StepScreenArchor GameScreen1 { get; private set; }
    public StepScreenArchor GameScreen2 { get; private set; }
    public StepScreenArchor GameScreen3 { get; private set; }
    public StepScreenArchor MainIsLandScreen { get; private set; }
    public Cake MainCake { get; private set; }

    // 步骤编号（EGAMESTEP 的值）对应的步骤
    private Dictionary<EGAMESTEP, IGameStep> _steps = new Dictionary<EGAMESTEP, IGameStep>();
    private IGameStep _currentStep;
    private EGAMESTEP _currentStepType;
    private bool _switching;
    private UIStartAd _startAd;

    private void Awake()
    {
        Instance = this;

        MainCamera = LoadScene("MainCamera").GetComponent<Camera>();
        GameScreen1 = LoadScene("GameScreen1").GetComponent<StepScreenArchor>();
        GameScreen2 = LoadScene("GameScreen2").GetComponent<StepScreenArchor>();
        GameScreen3 = LoadScene("GameScreen3").GetComponent<StepScreenArchor>();
        MainIsLandScreen = LoadScene("MainIsLandScreen").GetComponent<StepScreenArchor>();
        MainCake = new Cake();

        IGameStep welcome = CreateStep<GameEatCakeStep>(EGAMESTEP.EatCake);
        _steps[EGAMESTEP.WelComeStep] = welcome;
        _steps[EGAMESTEP.EatCake] = welcome;
        _steps[EGAMESTEP.MakeCake] = CreateStep<GameMakeCakePasteStep>(EGAMESTEP.MakeCake);
        _steps[EGAMESTEP.GameStep2] = CreateStep<ChooseMouldStep>(EGAMESTEP.GameStep2);
        _steps[EGAMESTEP.BakeCake] = CreateStep<BakeCakeStep>(EGAMESTEP.BakeCake);
        _steps[EGAMESTEP.RETOUCH] = CreateStep<BrushCakeStep>(EGAMESTEP.RETOUCH);
        _steps[EGAMESTEP.MOUND] = CreateStep<ChooseCoatStep>(EGAMESTEP.MOUND);
        _steps[EGAMESTEP.STEP_6] = CreateStep<PlantChipStep>(EGAMESTEP.STEP_6);
        _steps[EGAMESTEP.COLOURING] = CreateStep<PlantDecorateStep>(EGAMESTEP.COLOURING);

        BroadcastManager.AddListener<EGAMESTEP>(BroadcastType.StepChange, OnSwitchStep);
    }

    private void Start()
    {
        ProxyNetData.Instance.InitNetData();
        GameRest.Instance.Init();
        UIManager.Instance.OpenUI(EUITYPE.StartAd, StartAdAppeared);
        InvokeRepeating("SecondPassed", 1f, 1f);
    }

    private GameObject LoadScene(string sceneName)
    {
        GameObject scene = Instantiate(Resources.Load("Scene/" + sceneName) as GameObject);
        scene.name = sceneName;
        if (scene.GetComponent<StepScreenArchor>() != null)
        {
            scene.SetActive(false);
        }
        return scene;
    }

    private T CreateStep<T>(EGAMESTEP step) where T : GameStepBase
    {
        T component = new GameObject(typeof(T).Name).AddComponent<T>();
        component.EStep = step;
        return component;
    }

    #region 启动流程
    private void StartAdAppeared(UIBase uibase)
    {
        _startAd = (UIStartAd)uibase;
        _startAd.OnAdFinish = StartAdFinish;
        _startAd.PlayVideo();
    }

    private void StartAdFinish()
    {
        _startAd.OnAdFinish = null;
        UIManager.Instance.CloseUI(EUITYPE.StartAd);

        // 版本检查：取消或无需更新都进入游戏
        VerUpInfo info = ProxyNetData.Instance.verUpInfo;
        UIDownloadApk.EAPKUPDATESTATE state = info == null ? UIDownloadApk.EAPKUPDATESTATE.none
            : UIDownloadApk.CheckNeedUpdate(info.Version, info.Force);
        if (state == UIDownloadApk.EAPKUPDATESTATE.none)
        {
            EnterGame();
        }
        else
        {
            BroadcastManager.AddListener(BroadcastType.APK_PREPARE_LOAD_FAILED, EnterGame);
            UIDownloadApk.AskForUpdate(state);
        }
    }

    private void EnterGame()
    {
        BroadcastManager.RemoveListener(BroadcastType.APK_PREPARE_LOAD_FAILED, EnterGame);
        OnSwitchStep(EGAMESTEP.WelComeStep);
    }
    #endregion

    #region 步骤切换
    private void OnSwitchStep(EGAMESTEP target)
    {
        if (_switching)
        {
            return;
        }
        _switching = true;
        StartCoroutine(SwitchStep(target));
    }

    private IEnumerator SwitchStep(EGAMESTEP target)
    {
        EGAMESTEP lastStep = _currentStepType;
        if (_currentStep != null)
        {
            _currentStep.QuitStep();
            _currentStep.ReleaseAsset();
        }
        _currentStep = _steps[target];
        _currentStepType = target;
        _currentStep.Init();
        yield return StartCoroutine(_currentStep.Prepare(target));

        if (_currentStep is BrushCakeStep)
        {
            ((BrushCakeStep)_currentStep).BeginStep(MainCake, lastStep);
        }
        else if (_currentStep is GameEatCakeStep)
        {
            ((GameEatCakeStep)_currentStep).BeginStep(MainCake, target);
        }
        else
        {
            _currentStep.BeginStep(MainCake);
        }
        _switching = false;
    }
    #endregion

    #region 触摸与计时
    private void Update()
    {
        if (_currentStep == null || _switching)
        {
            return;
        }
        // 按下与按住只给不在界面上的触摸，抬起总是交给步骤
        Vector2 pos = Input.mousePosition;
        bool onUI = EventSystem.current.IsPointerOverGameObject();
        if (Input.GetMouseButtonDown(0))
        {
            if (!onUI)
            {
                _currentStep.OnClick(pos);
            }
        }
        else if (Input.GetMouseButton(0) && !onUI)
        {
            _currentStep.OnPress(pos);
        }
        if (Input.GetMouseButtonUp(0))
        {
            _currentStep.OnTouchUp(pos);
        }
    }

    private void SecondPassed()
    {
        if (_currentStep != null)
        {
            _currentStep.SecondPassed();
        }
        GameRest.Instance.TimePassed(1);
    }
    #endregion
}
