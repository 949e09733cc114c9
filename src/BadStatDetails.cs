using System;

/// <summary>
/// One rank of a bad statistic: reached when the statistic meets Condition and shown with
/// FlavourText. The highest Rank reached is the one shown.
/// </summary>
[Serializable]
public class BadStatDetails
{
    public BadStatistic Statistic;
    public int Condition;
    public string FlavourText;
    public int Rank;
    public int Bonus;

    public BadStatDetails(BadStatistic statistic, int condition, string flavourText, int rank, int bonus)
    {
        Statistic = statistic;
        Condition = condition;
        FlavourText = flavourText;
        Rank = rank;
        Bonus = bonus;
    }
}
