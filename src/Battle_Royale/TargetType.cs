/*
 * Kind of an ITarget, as returned by its Type property.
 */
namespace Battle_Royale
{
    public enum TargetType
    {
        Character,
        Car,
        Enemy
    }
}
