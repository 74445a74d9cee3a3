/*
 * Marker interface with no members, so implementing it adds nothing.
 */
namespace Battle_Royale
{
    public interface IJacketHandler
    {
    }
}
