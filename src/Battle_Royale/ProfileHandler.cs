/*
 * Callback type with no parameters, so it carries no data.
 */
namespace Battle_Royale
{
    public delegate void ProfileHandler();
}
