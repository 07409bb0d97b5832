/// <summary>
/// Device type sent in dwDeviceType of the logon packets. Global on purpose: it shadows
/// UnityEngine.DeviceType, which has no Android.
/// </summary>
public enum DeviceType
{
    Android = CMD.GP_CT_MOBILE,     //手机终端 1
}
