namespace UnityFramework
{
    /// <summary>
    /// 界面类型，视图为 Resources/UI/UI + 类型名
    /// </summary>
    public enum EUITYPE
    {
        StartAd,
        Loading,
        Waiting,
        MainMenu,
        MakeCakePaste,
        ChooseMould,
        BakeCake,
        BrushCake,
        ChooseCoat,
        PlantChip,
        PlantDecorate,
        EatCake,
        Guide,
        CakeAlbum,
        SharePanel,
        Setting,
        ParentLock,
        Discovery,
        AnimaCity,
        TipAd,
        Rest,
        DownloadApk,
        TipWindow,
    }
}
