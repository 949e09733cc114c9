using System;

/// <summary>
/// One rank of a good statistic: reached when the statistic meets Condition, shown with FlavourText
/// and paying Bonus coins. Higher Rank lines are shown first.
/// </summary>
[Serializable]
public class GoodStatDetails
{
    public GoodStatistic Statistic;
    public int Condition;
    public string FlavourText;
    public int Rank;
    public int Bonus;
}
