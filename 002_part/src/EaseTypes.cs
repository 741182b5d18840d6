/// <summary>
/// Declares a double-based easing function signature and a keyframe ease-direction enum.
/// </summary>
public delegate double EaseDelegate( double t, double b, double c, double d );

public enum KeyFrameEaseType
{
    None = 0,
    In,
    Out,
    InOut,
    Ignore
}
