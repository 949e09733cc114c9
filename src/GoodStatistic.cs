/// <summary>
/// The run statistics that can earn an end-of-level bonus line.
/// </summary>
public enum GoodStatistic
{
    StarsAchieved,
    SuperAchieved,
    Score,
    PerfectBlocks,
    GreatBlocks,
    NoMisses,
    HighestCombo,
    BPM,
    TimeToClear
}
