using UnityEngine;
using UnityEngine.UI;

namespace DeepJump
{
    /// <summary>
    /// Shared part of the shop cells: the item ID and price, the icon, lock, price, selection and
    /// notify visuals, and the button that reports a click.
    /// </summary>
    public abstract class UIShopCell : MonoBehaviour
    {
        [SerializeField] protected string ID = "";
        [SerializeField] protected int price;

        [Space(10)]
        [SerializeField] protected Image imgIcon;
        [SerializeField] protected GameObject goLock;
        [SerializeField] protected Text txtPrice;
        [SerializeField] protected GameObject goSelection;
        [SerializeField] protected GameObject goNotify;
        [SerializeField] protected Button btn;

        protected void Awake()
        {
            btn.onClick.AddListener(Click);
        }

        protected abstract void Click();

        public abstract void Unlock();

        public string Get_ID()
        {
            return ID;
        }

        public int GetPrice()
        {
            return price;
        }

        public bool HasPrice()
        {
            return price > 0;
        }

        public void Set_Data(Sprite sprite, Vector2 size)
        {
            imgIcon.sprite = sprite;
            imgIcon.GetComponent<RectTransform>().sizeDelta = size;
        }

        /// <summary>
        /// A locked cell shows the lock overlay, and its price when it has one.
        /// </summary>
        public void Update_State(bool locked)
        {
            goLock.SetActive(locked);

            txtPrice.text = price.ToString();
            txtPrice.gameObject.SetActive(locked && HasPrice());
        }

        public void Enable_Selection()
        {
            goSelection.SetActive(true);
        }

        public void Disable_Selection()
        {
            goSelection.SetActive(false);
        }

        public void Set_Notify()
        {
            goNotify.SetActive(true);
        }

        public void Remove_Notify()
        {
            goNotify.SetActive(false);
        }
    }
}
