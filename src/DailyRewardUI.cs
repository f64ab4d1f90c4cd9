/*
 * Shows a daily reward popup in which earlier days are marked claimed and the current day is
 * animated, then grants that day's coins or skin. InitReward must be called before Show, because
 * every delayed step in Show indexes rewardElements by the stored day index. Show schedules its
 * steps with Run.After: highlight the current day at 1 s, grant the reward and enable OK at 2.5 s,
 * and auto-close at 8 s. Both the OK button and the auto-close call Hide and then notify the UI
 * controller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DailyRewardUI : MonoBehaviour
{
    [SerializeField] Canvas canvasPopUps;
    [SerializeField] CanvasGroup cgContent;
    [SerializeField] Button btnOK;
    [SerializeField] Color colorInactive;
    [SerializeField] Color colorActive;
    [SerializeField] GameObject goNotifySkins;
    /// <summary>
    /// One entry per day, in day order, so position i is day i+1.
    /// </summary>
    [SerializeField] RewardElement[] rewardElements;

    [Serializable]
    struct RewardElement
    {
        public int price;
        public string ID;
        public RewardType rewardType;
        public CanvasGroup cgDay;
    }

    int indexDay;
    bool rewardReady;

    void Awake()
    {
        btnOK.onClick.AddListener(() =>
        {
            Hide();
            DeepJump.UI_Controller.instance.DailyCloseCallback();
        });

        // OK is only enabled once the reward is granted, and that enabled state also gates the 8 s
        // auto-close.
        btnOK.enabled = false;
    }

    public void InitReward(int day)
    {
        // The day is counted from 1, so day 3 selects element 2.
        indexDay = day - 1;
        rewardReady = true;
    }

    public bool Is_RewardReady()
    {
        return rewardReady;
    }

    public void Show()
    {
        canvasPopUps.enabled = true;

        for (int i = 0; i < rewardElements.Length; ++i)
        {
            rewardElements[i].cgDay.transform.Find("txtPrice").GetComponent<Text>().text = rewardElements[i].price.ToString();

            if(rewardElements[i].ID != string.Empty)
            {
                rewardElements[i].cgDay.transform.Find("imgSkin").GetComponent<Image>().sprite = DeepJump.Skin_Controller.instance.Get_Skin(rewardElements[i].ID).spriteUI;
            }

            // Only days before the current one get the active colour here; the current day
            // switches to it later, at 1.07 s, after its particle burst.
            if (i < indexDay)
            {
                rewardElements[i].cgDay.transform.Find("imgBack").GetComponent<Image>().color = colorActive;
            }
            else
            {
                rewardElements[i].cgDay.transform.Find("imgBack").GetComponent<Image>().color = colorInactive;

            }
        }

        cgContent.DOFade(1, 0.4f).SetEase(Ease.OutCubic);

        for (int i = 0; i < rewardElements.Length; ++i)
        {
            // Each card starts 0.04 s after the previous one, so the fifth card (i = 4) begins at
            // 0.16 s.
            rewardElements[i].cgDay.DOFade(1, 0.15f).SetEase(Ease.OutCubic).SetDelay(i * 0.04f);
        }

        Run.After(1.0f, () =>
        {
            rewardElements[indexDay].cgDay.transform.DOScale(1.25f, 0.6f).SetEase(Ease.OutElastic, 5, 0).OnComplete(() =>
            {
                // After the elastic pop to 1.25, the card pulses between 1.25 and 1.2
                // indefinitely.
                rewardElements[indexDay].cgDay.transform.DOScale(1.2f, 0.3f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            });

            Run.After(0.07f, () =>
            {
                rewardElements[indexDay].cgDay.transform.Find("psCoinUI").GetComponent<ParticleSystem>().Play();

                rewardElements[indexDay].cgDay.transform.Find("imgBack").GetComponent<Image>().color = colorActive;
            });
        });

        Run.After(2.5f, () =>
        {
            switch(rewardElements[indexDay].rewardType)
            {
                case RewardType.coin:
                    GiveCoin();
                    break;

                case RewardType.skin:
                    GiveSkin();
                    break;
            }
            btnOK.enabled = true;
        });

        Run.After(8.0f, () => 
        {
			// If OK was already pressed, Hide has disabled the button, so this skips a second
			// close and callback.
			if(!btnOK.enabled) return;
			
            Hide();
            DeepJump.UI_Controller.instance.DailyCloseCallback();
        });
    }

    public void Hide()
    {
        btnOK.enabled = false;
        cgContent.DOFade(0, 0.15f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            for(int i=0;i<rewardElements.Length;++i)
            {
                // Card alphas are reset so the next Show fades them in from zero again.
                rewardElements[i].cgDay.alpha = 0;
            }
            canvasPopUps.enabled = false;
        });

        DeepJump.Game_Controller.instance.SaveCoins();
    }

    void GiveCoin()
    {
        Transform trCoinCopy = rewardElements[indexDay].cgDay.transform.Find("imgCoinCopy");
        trCoinCopy.gameObject.SetActive(true);
        // The copy is reparented to the canvas so its anchored position is measured in canvas
        // space, outside the day card.
        trCoinCopy.parent = canvasPopUps.transform;

        Vector3 posCoin = DeepJump.UI_Controller.instance.GetCoinWorldPos();
        Vector2 coinPos = Camera.main.WorldToViewportPoint(posCoin);      
        RectTransform CanvasRect = canvasPopUps.GetComponent<RectTransform>();
        // This maps viewport 0..1 onto an offset from the canvas centre. For a canvas 1080 wide,
        // viewport x 0.75 gives 810 - 540 = 270.
        Vector2 WorldObject_ScreenPosition = new Vector2((coinPos.x * CanvasRect.sizeDelta.x) - (CanvasRect.sizeDelta.x * 0.5f),(coinPos.y * CanvasRect.sizeDelta.y) - (CanvasRect.sizeDelta.y * 0.5f));

        trCoinCopy.GetComponent<RectTransform>().DOAnchorPos(WorldObject_ScreenPosition, 0.5f).SetEase(Ease.InCubic).OnComplete(() => 
        {
            DeepJump.Effect_Controller.instance.DO_CoinUI();
            Audio_Manager.instance.Play(10, 1);

            // Coins are added only when the flying copy arrives, 0.5 s after the grant.
            DeepJump.Game_Controller.instance.AddCoin(rewardElements[indexDay].price);
            trCoinCopy.gameObject.SetActive(false);
        });
    }

    void GiveSkin()
    {
        Skin skin = DeepJump.Skin_Controller.instance.Get_Skin(rewardElements[indexDay].ID);

        DeepJump.UISkin uiSkin = DeepJump.UI_Controller.instance.GetUISkin(skin.ID);
        uiSkin.Unlock();
        uiSkin.Set_Notify();
        goNotifySkins.SetActive(true);        
    }
}
