/*
 * Actor definition that adds no fields to those inherited from ActorData.
 */
namespace Being
{
    public class PlantManData : ActorData
    {
    }
}
