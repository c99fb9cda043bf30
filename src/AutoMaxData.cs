/// <summary>
/// Record of a best run: GetBiggerScore lifts NewMaxScore up to MaxScore when it is lower and
/// returns it, so MaxScore 120 with NewMaxScore 90 gives 120.
/// </summary>
public class AutoMaxData 
{
    public int MaxScore;
    public long NewMaxScore;

    public int MaxMergeNumber;

    /// <summary>
    /// 最长持续时间（唯一指标）
    /// </summary>
    public int MaxGameTime;

    public long GetBiggerScore() 
    {
        if (NewMaxScore < MaxScore)
        {
            NewMaxScore = MaxScore;
        }
        return NewMaxScore;
    }
}
