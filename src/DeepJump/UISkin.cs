using UnityEngine;

namespace DeepJump
{
    /// <summary>
    /// A skins shop cell. A daily skin is only given by the daily reward, never bought.
    /// </summary>
    public class UISkin : UIShopCell
    {
        [SerializeField] bool dailySkin;

        protected override void Click()
        {
            UI_Controller.instance.SelectSkinUI(this);
        }

        public bool IsDailySkin()
        {
            return dailySkin;
        }

        public override void Unlock()
        {
            Skin_Controller.instance.Get_Skin(ID).Unlock();
            Update_State(false);
        }
    }
}
