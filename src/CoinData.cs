/*
 * Actor definition that adds only an integer Number to ActorData's fields.
 */
namespace Being
{
    public class CoinData : ActorData
    {
        public int Number;
    }
}
