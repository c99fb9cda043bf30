/// <summary>
/// Best-score record; GetBiggerScore lifts NewMaxScore to MaxScore when it is lower and returns it.
/// </summary>
public class NormalMaxData
{
    public int MaxScore;
    public long NewMaxScore;

    public int MaxMergeNumber;

    public long GetBiggerScore()
    {
        if (NewMaxScore < MaxScore)
        {
            NewMaxScore = MaxScore;
        }
        return NewMaxScore;
    }
}
