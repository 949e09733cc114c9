/// <summary>
/// The run statistics that can give the end-of-level "worst stat" line.
/// </summary>
public enum BadStatistic
{
    NoStars,
    Misses,
    OkBlocks,
    SlowBlocks
}
