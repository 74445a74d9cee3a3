/*
 * Empty BaseDrop subclass, so all of its behaviour comes from BaseDrop.
 */
namespace Battle_Royale
{
    public class PlayerDrop : BaseDrop
    {
    }
}
