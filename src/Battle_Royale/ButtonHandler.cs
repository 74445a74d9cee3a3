/*
 * Handler type that receives the ButtonAdvanced it was raised for.
 */
namespace Battle_Royale
{
    public delegate void ButtonHandler(ButtonAdvanced button);
}
