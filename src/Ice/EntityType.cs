/*
 * Two entity kinds, Ship and Station, numbered 0 and 1.
 */
namespace Ice
{
    public enum EntityType
    {
        Ship,
        Station
    }
}
