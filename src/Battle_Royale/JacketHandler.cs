/*
 * An empty implementation of IJacketHandler that adds no members.
 */
namespace Battle_Royale
{
    public class JacketHandler : IJacketHandler
    {
    }
}
