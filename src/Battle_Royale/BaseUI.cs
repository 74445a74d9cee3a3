/*
 * UI base that deactivates itself on spawn, so it stays hidden until Activate is called.
 */
namespace Battle_Royale
{
    public abstract class BaseUI : BaseObj
    {
        protected override void OnSpawn()
        {
            Deactivate();
        }
    }
}
