/*
 * A shop cell whose click goes to the UI controller and whose unlock saves its environment as
 * unlocked.
 */
namespace DeepJump
{
    /// <summary>
    /// An environment shop cell.
    /// </summary>
    public class UIEnviro : UIShopCell
    {
        protected override void Click()
        {
            UI_Controller.instance.SelectEnviroUI(this);
        }

        public override void Unlock()
        {
            // The cell's ID must match an environment, because Get_Enviro returns null for an
            // unknown ID.
            Enviro_Controller.instance.Get_Enviro(ID).Unlock();
            Update_State(false);
        }
    }
}
