using System;
using UnityEngine;

namespace UnityFramework
{
    /// <summary>
    /// 设备信息与网络状态，网络状态变化时广播（编号2：上次、当前状态）
    /// </summary>
    public class DeviceManager : MonoSingleton<DeviceManager>, ISingleton
    {
        public class DeviceInfo
        {
            public string Brand;
            public string OSVersion;
        }

        private const ushort MsgNetStageChanged = 2;

        public DeviceInfo CurrentDevice { get; private set; }
        public ENETWORKTYPE NetworkStage { get; private set; }

        public float ScreenHeight
        {
            get { return Screen.height; }
        }

        public void OnSingletonInit()
        {
            CurrentDevice = new DeviceInfo();
            CurrentDevice.Brand = Environment.MachineName;
            CurrentDevice.OSVersion = Environment.OSVersion.ToString();
            NetworkStage = ReadNetworkStage();
        }

        void Update()
        {
            ENETWORKTYPE current = ReadNetworkStage();
            if (current != NetworkStage)
            {
                ENETWORKTYPE last = NetworkStage;
                NetworkStage = current;
                BroadcastManager.Broadcast<ENETWORKTYPE, ENETWORKTYPE>(MsgNetStageChanged, last, current);
            }
        }

        private static ENETWORKTYPE ReadNetworkStage()
        {
            switch (Application.internetReachability)
            {
                case NetworkReachability.ReachableViaLocalAreaNetwork:
                    return ENETWORKTYPE.Wifi;
                case NetworkReachability.ReachableViaCarrierDataNetwork:
                    return ENETWORKTYPE.MobileNetwork;
                default:
                    return ENETWORKTYPE.None;
            }
        }
    }
}
