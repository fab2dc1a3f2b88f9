using System.Collections.Generic;
using UnityEngine;

namespace UnityFramework
{
    /// <summary>
    /// 界面管理：按类型加载视图，分层显示，遮挡时暂停下层界面，返回键交给最上层界面
    /// </summary>
    public class UIManager : MonoSingleton<UIManager>, ISingleton
    {
        /// <summary>
        /// Normal：遮挡并暂停下层界面；Dialog：浮在上面的提示框，不暂停下层但接收返回键；
        /// Overlay：浮动界面（引导），不暂停下层也不接收返回键
        /// </summary>
        private enum EWindowKind
        {
            Normal,
            Dialog,
            Overlay,
        }

        private class UIConfig
        {
            public EUILEVELTYPE Level;
            public EWindowKind Kind;
            public UIDestroyType DestroyType;

            public UIConfig(EUILEVELTYPE level, EWindowKind kind, UIDestroyType destroyType)
            {
                Level = level;
                Kind = kind;
                DestroyType = destroyType;
            }
        }

        private static readonly Dictionary<EUITYPE, UIConfig> _configs = new Dictionary<EUITYPE, UIConfig>
        {
            { EUITYPE.MainMenu, new UIConfig(EUILEVELTYPE.Main, EWindowKind.Normal, UIDestroyType.Hide) },
            { EUITYPE.MakeCakePaste, new UIConfig(EUILEVELTYPE.Main, EWindowKind.Normal, UIDestroyType.Hide) },
            { EUITYPE.ChooseMould, new UIConfig(EUILEVELTYPE.Main, EWindowKind.Normal, UIDestroyType.Hide) },
            { EUITYPE.BakeCake, new UIConfig(EUILEVELTYPE.Main, EWindowKind.Normal, UIDestroyType.Hide) },
            { EUITYPE.BrushCake, new UIConfig(EUILEVELTYPE.Main, EWindowKind.Normal, UIDestroyType.Hide) },
            { EUITYPE.ChooseCoat, new UIConfig(EUILEVELTYPE.Main, EWindowKind.Normal, UIDestroyType.Hide) },
            { EUITYPE.PlantChip, new UIConfig(EUILEVELTYPE.Main, EWindowKind.Normal, UIDestroyType.Hide) },
            { EUITYPE.PlantDecorate, new UIConfig(EUILEVELTYPE.Main, EWindowKind.Normal, UIDestroyType.Hide) },
            { EUITYPE.EatCake, new UIConfig(EUILEVELTYPE.Main, EWindowKind.Normal, UIDestroyType.Hide) },
            { EUITYPE.Guide, new UIConfig(EUILEVELTYPE.Middle, EWindowKind.Overlay, UIDestroyType.Hide) },
            { EUITYPE.Setting, new UIConfig(EUILEVELTYPE.Middle, EWindowKind.Normal, UIDestroyType.Destory) },
            { EUITYPE.CakeAlbum, new UIConfig(EUILEVELTYPE.Middle, EWindowKind.Normal, UIDestroyType.Destory) },
            { EUITYPE.Discovery, new UIConfig(EUILEVELTYPE.Middle, EWindowKind.Normal, UIDestroyType.Destory) },
            { EUITYPE.AnimaCity, new UIConfig(EUILEVELTYPE.Middle, EWindowKind.Normal, UIDestroyType.Destory) },
            { EUITYPE.SharePanel, new UIConfig(EUILEVELTYPE.Pop, EWindowKind.Normal, UIDestroyType.Destory) },
            { EUITYPE.ParentLock, new UIConfig(EUILEVELTYPE.Pop, EWindowKind.Normal, UIDestroyType.Destory) },
            { EUITYPE.TipAd, new UIConfig(EUILEVELTYPE.Pop, EWindowKind.Normal, UIDestroyType.Destory) },
            { EUITYPE.Rest, new UIConfig(EUILEVELTYPE.Pop, EWindowKind.Normal, UIDestroyType.Destory) },
            { EUITYPE.DownloadApk, new UIConfig(EUILEVELTYPE.Pop, EWindowKind.Normal, UIDestroyType.Destory) },
            { EUITYPE.StartAd, new UIConfig(EUILEVELTYPE.Tip, EWindowKind.Normal, UIDestroyType.Destory) },
            { EUITYPE.Loading, new UIConfig(EUILEVELTYPE.Tip, EWindowKind.Normal, UIDestroyType.Hide) },
            { EUITYPE.Waiting, new UIConfig(EUILEVELTYPE.Tip, EWindowKind.Normal, UIDestroyType.Hide) },
            { EUITYPE.TipWindow, new UIConfig(EUILEVELTYPE.Tip, EWindowKind.Dialog, UIDestroyType.Hide) },
        };

        private static readonly EUILEVELTYPE[] _levels =
        {
            EUILEVELTYPE.Hide, EUILEVELTYPE.Main, EUILEVELTYPE.Middle, EUILEVELTYPE.Pop, EUILEVELTYPE.Tip,
        };

        private readonly Dictionary<EUILEVELTYPE, Transform> _layers = new Dictionary<EUILEVELTYPE, Transform>();
        private readonly Dictionary<EUITYPE, UIBase> _uis = new Dictionary<EUITYPE, UIBase>();
        private Camera _uiCamera;

        public void OnSingletonInit()
        {
            Canvas canvas = gameObject.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);

            GameObject cameraObj = new GameObject("UICamera");
            cameraObj.transform.SetParent(transform, false);
            _uiCamera = cameraObj.AddComponent<Camera>();

            for (int i = 0; i < _levels.Length; i++)
            {
                GameObject layer = new GameObject(_levels[i].ToString());
                layer.transform.SetParent(transform, false);
                _layers[_levels[i]] = layer.transform;
            }
        }

        public Camera UICamera()
        {
            return _uiCamera;
        }

        /// <summary>
        /// 预加载界面（创建但不显示）
        /// </summary>
        public void LoadUI(EUITYPE type)
        {
            UIBase ui = GetOrCreate(type);
            if (ui != null && !ui.IsVisible)
            {
                ui.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 打开界面，显示后回调
        /// </summary>
        public void OpenUI(EUITYPE type, Callback<UIBase> callback = null)
        {
            UIBase ui = GetOrCreate(type);
            if (ui == null)
            {
                return;
            }

            if (!ui.IsVisible)
            {
                ui.transform.SetParent(_layers[GetConfig(type).Level], false);
                ui.gameObject.SetActive(true);
                ui.IsVisible = true;
                ui.IsPaused = false;
                ui.OnVisible();
                RefreshPause();
            }

            if (callback != null && ui.IsVisible)
            {
                callback(ui);
            }
        }

        public void CloseUI(EUITYPE type, Callback callback = null)
        {
            UIBase ui;
            _uis.TryGetValue(type, out ui);
            CloseUI(ui, callback);
        }

        public void CloseUI(UIBase ui, Callback callback = null)
        {
            if (ui != null && ui.IsVisible)
            {
                ui.IsVisible = false;
                ui.OnStop();
                ui.IsPaused = false;
                ui.gameObject.SetActive(false);

                UIBase known;
                if (_uis.TryGetValue(ui.UIType, out known) && known == ui
                    && GetConfig(ui.UIType).DestroyType == UIDestroyType.Hide)
                {
                    ui.transform.SetParent(_layers[EUILEVELTYPE.Hide], false);
                }
                else
                {
                    if (known == ui)
                    {
                        _uis.Remove(ui.UIType);
                    }
                    Destroy(ui.gameObject);
                }
                RefreshPause();
            }

            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// 当前最上层的界面（包括浮动界面）
        /// </summary>
        public UIBase GetHandleAbleWithFloatingWindow()
        {
            List<UIBase> shown = VisibleUIs();
            return shown.Count > 0 ? shown[shown.Count - 1] : null;
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                List<UIBase> shown = VisibleUIs();
                for (int i = shown.Count - 1; i >= 0; i--)
                {
                    if (GetConfig(shown[i].UIType).Kind != EWindowKind.Overlay)
                    {
                        shown[i].OnBackPressed();
                        break;
                    }
                }
            }
        }

        private UIBase GetOrCreate(EUITYPE type)
        {
            UIBase ui;
            if (_uis.TryGetValue(type, out ui) && ui != null)
            {
                return ui;
            }

            string viewName = "UI" + type;
            GameObject prefab = Resources.Load<GameObject>("UI/" + viewName);
            if (prefab == null)
            {
                Debug.LogError("UI view not found: UI/" + viewName);
                return null;
            }
            GameObject go = (GameObject)Object.Instantiate(prefab, _layers[EUILEVELTYPE.Hide]);
            go.name = viewName;
            ui = go.GetComponent<UIBase>();
            if (ui == null)
            {
                Debug.LogError("UI view has no UIBase: " + viewName);
                Destroy(go);
                return null;
            }
            ui.UIType = type;
            _uis[type] = ui;
            ui.OnCreate();
            return ui;
        }

        private static UIConfig GetConfig(EUITYPE type)
        {
            UIConfig config;
            if (!_configs.TryGetValue(type, out config))
            {
                config = new UIConfig(EUILEVELTYPE.Middle, EWindowKind.Normal, UIDestroyType.Destory);
            }
            return config;
        }

        // 按绘制顺序（层级从低到高，同层后打开的在上）列出显示中的界面
        private List<UIBase> VisibleUIs()
        {
            List<UIBase> shown = new List<UIBase>();
            for (int i = 1; i < _levels.Length; i++)
            {
                Transform layer = _layers[_levels[i]];
                for (int j = 0; j < layer.childCount; j++)
                {
                    UIBase ui = layer.GetChild(j).GetComponent<UIBase>();
                    if (ui != null && ui.IsVisible)
                    {
                        shown.Add(ui);
                    }
                }
            }
            return shown;
        }

        // 最上层的普通界面之下的界面暂停，其余恢复
        private void RefreshPause()
        {
            List<UIBase> shown = VisibleUIs();
            bool covered = false;
            for (int i = shown.Count - 1; i >= 0; i--)
            {
                UIBase ui = shown[i];
                if (!ui.IsVisible)
                {
                    continue;
                }
                if (covered && !ui.IsPaused)
                {
                    ui.IsPaused = true;
                    ui.OnPause();
                }
                else if (!covered && ui.IsPaused)
                {
                    ui.IsPaused = false;
                    ui.OnResume();
                }
                if (GetConfig(ui.UIType).Kind == EWindowKind.Normal)
                {
                    covered = true;
                }
            }
        }
    }
}
