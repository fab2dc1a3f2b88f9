public enum EGAMESTEP
{
    // 欢迎
    WelComeStep = 0,
    Steptitle = 0,
    UnknowType = 0,
    MAIN_MENU = 0,
    Step1_Home = 0,
    Home = 0,
    HOME = 0,
    STEP_0 = 0,
    // 1 面糊
    MakeCake = 1,
    READY = 1,
    Step1 = 1,
    // 2 模具
    GameStep2 = 2,
    MakingFod = 2,
    // 3 烘烤
    BakeCake = 3,
    Step3 = 3,
    // 4 刷果酱
    RETOUCH = 4,
    Step4_ChooseCoat = 4,
    // 5 奶油
    MOUND = 5,
    BrushCake = 5,
    // 6 巧克力片
    Step6_ScreenQiugarland = 6,
    STEP_6 = 6,
    // 7 装饰
    COLOURING = 7,
    // 8 吃蛋糕
    EatCake = 8,
    STEP_8 = 8,
}
