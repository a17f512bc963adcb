namespace Being
{
    /// <summary>
    /// GrenadeGuyData class.
    /// </summary>
    public class GrenadeGuyData : ActorData
    {
    }
}
