public enum UIConstant : ushort
{
    // 第三步
    BakeCakeGameModeHomeBtn = 1020,
    CookChipGameSetHandleAble = 2005,
    // 第四步
    BrushCakeGameModeHomeBtn = 5401,
    BrushCakeGameModeLastStepBtn = 5402,
    BrushCakeGameModeNextStepBtn = 5403,
    BrushCakeGameScrollListAnyBtnClick = 5404,
    BrushCakeGameChooseJam = 5405,
    BrushCakeGameShowNextBtn = 5406,
    BrushCakeGameSetBrushPlayingValue = 5407,
    // 第五步
    CookChipGameModeHomeBtn = 5501,
    CookChipGameModeLastStepBtn = 5502,
    CookChipGameModeNextStepBtn = 5503,
    CookChipGameChooseCoat = 5504,
    CookChipGameNextStepBtnShow = 5505,
    // 第六步
    ChipGameModeHomeBtn = 5601,
    ChipGameModeLastStepBtn = 5602,
    ChipGameModeNextStepBtn = 5603,
    ChipGameChooseChip = 5604,
    ChipGameShowLastOrNextBtn = 5605,
    ChipGameShowRemindMask = 5606,
    // 第七步
    DecorateChipGameModeHomeBtn = 5701,
    DecorateChipGameModeLastStepBtn = 5702,
    DecorateChipGameModeNextStepBtn = 5703,
    DecorateChipGameChooseDecorate = 5704,
    DecorateChipGameShowNextStepBtn = 5705,
}
