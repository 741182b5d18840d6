/*
 * Reports the device volume; the method always returns the constant 1.
 */
using UnityEngine;

public class DeviceInfo : MonoBehaviour
{
    public static float GetDeviceVolume()
    {
        return 1f;     
    }
}
