namespace Being
{
    /// <summary>
    /// HoundData class.
    /// </summary>
    public class HoundData : ActorData
    {
    }
}
