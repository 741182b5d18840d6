// The settings SoundTouch.SetSetting and GetSetting take.
public enum SoundTouchSetting
{
}
