/*
 * Static device information helper: Run copies SystemInfo values into static fields and the
 * getters return them, so the getters return null until Run has been called. GetDeviceModel
 * instead derives a platform label from Application.platform.
 */
using System;
using UnityEngine;

namespace sysUtility
{
    /// <summary>
    /// 设备通用
    /// </summary>
    class Device
    {
        private static readonly String pathURL = String.Empty;

        private static String deviceModel = null;

        private static String deviceName = null;

        private static String deviceUniqueIdentifier = null;

        private static String operatingSystem = null;

        //读取设备信息
        public static void Run()
	    {
		    // deviceModel is stored, but no getter here returns it.
		    deviceModel = SystemInfo.deviceModel;
		    deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
		    deviceName = SystemInfo.deviceName;
		    operatingSystem = SystemInfo.operatingSystem;
	    }

        //模式
        public static String GetDeviceModel()
        {
            // Only Android and iPhone are told apart; every other platform, the editor included,
            // reports "Windows".
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.IPhonePlayer:
                    return "IOS";
                case RuntimePlatform.WindowsPlayer:
                default:
                    return "Windows";
            }
        }

        //设备名称
        public static String GetDeviceName()
        {
            return deviceName;
        }

        //设备唯一标识
        public static String GetDeviceUniqueIdentifier()
        {
            return deviceUniqueIdentifier;
        }

        //获取系统
        public static String GetOperatingSystem()
        {
            return operatingSystem;
        }

        //路径
        public static String GetPathURL()
        {
            // pathURL is readonly and set only in its initializer, so this always returns that
            // initial value.
            return pathURL;
        }
    }
}
