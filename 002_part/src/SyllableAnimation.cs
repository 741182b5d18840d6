/// <summary>
/// One duration bucket: interchangeable mouth clip names and the talk time in seconds that they
/// must stay below. DoryAnimator checks buckets in array order and takes the first whose limit
/// exceeds the talk time.
/// </summary>
[System.Serializable]
public class SyllableAnimation
{
    public string[] AnimationNames;
    public float MaxSyllableLength;
}
