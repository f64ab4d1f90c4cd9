using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace DeepJump
{
    /// <summary>
    /// Chest popup shown after a finish with collected chests, before the finish screen. Every chest
    /// pays coinsPerChest coins.
    /// </summary>
    public class ChestReward : MonoBehaviour
    {
        [SerializeField] Canvas canvasChest;
        [SerializeField] CanvasGroup cgContent;
        [SerializeField] Button btnOK;
        [SerializeField] Text txtReward;
        [SerializeField] int coinsPerChest = 25;

        int count;

        void Awake()
        {
            btnOK.onClick.AddListener(() =>
            {
                Hide();
                Game_Controller.instance.SaveCoins();
                UI_Controller.instance.GameToFinish();
            });
        }

        public void Init(int _count)
        {
            count = _count;
        }

        /// <summary>
        /// The coins are granted as the popup opens; they are saved when OK closes it.
        /// </summary>
        public void Show()
        {
            canvasChest.enabled = true;

            cgContent.alpha = 0;
            cgContent.DOFade(1, 0.4f).SetEase(Ease.OutCubic);

            int amount = count * coinsPerChest;
            txtReward.text = amount.ToString();

            Game_Controller.instance.AddCoin(amount);
            Effect_Controller.instance.DO_CoinUI();
            Audio_Manager.instance.Play(10, 1);
        }

        /// <summary>
        /// The canvas is switched off at once, so OK cannot be pressed a second time during a fade.
        /// </summary>
        public void Hide()
        {
            cgContent.DOKill();
            cgContent.alpha = 0;
            canvasChest.enabled = false;
        }
    }
}
