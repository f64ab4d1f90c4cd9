/*
 * Drives every menu and in-game overlay of the game: the main menu, the skin and environment
 * shops, the settings buttons, the progress and score bar, the fail, second-chance and finish
 * screens, and the chest counter. Button clicks come in through BtnClick, and a pointer-down on
 * the play trigger goes to OnPointerDownDelegate; both hand off to private transition methods that
 * fade or slide panels with DOTween. Other systems reach the single UI_Controller.instance to push
 * score, coin, level and progress updates, and to call the public transitions such as
 * GameToFinish, GameToFail and Restart. The flag btnNext.gameObject.activeSelf is shared state: it
 * tells the shop-close paths whether the level-complete screen was showing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using DG.Tweening;

using EpicTransition;

namespace DeepJump
{
	public class UI_Controller : MonoBehaviour 
	{
		/// <summary>
		/// Set in Awake, so the last UI_Controller to wake up is the one other scripts reach.
		/// </summary>
		public static UI_Controller instance;

		////UI

		[Space(10)]

		[SerializeField]
		private EventSystem uiGlobalInput;

		[SerializeField]
		private CanvasScaler scalerMain;
		[SerializeField]
		private CanvasScaler scalerSkins;
		[SerializeField]
		private CanvasScaler scalerInGame;
		
		//_MAIN_
		[Space(10)]
		[Header("_MAIN_")]
		[SerializeField]
		private Canvas canvasMain;
		[SerializeField]
		private CanvasGroup cgButtons;
		[SerializeField]
		private RectTransform rectBtnLeft;
		[SerializeField]
		private RectTransform rectBtnRight;
		[SerializeField]
		private EventTrigger eTriggerPlay;
		[SerializeField]
		private GameObject goNotifySkins;
		[SerializeField]
		private GameObject goNotifyEnviros;

		[SerializeField]
		private Button btnSettings;
		[SerializeField]
		private Button btnSkins;
		[SerializeField]
        private Button btnEnviro;
		[SerializeField]
		private Button btnSound;
		[SerializeField]
		private Button btnMusic;
		[SerializeField]
		private Button btnVibro;
		[SerializeField]
		private Button btnRate;
		[SerializeField]
		private Button btnLeader;
		[SerializeField]
		private Button btnNoAds;
		[SerializeField]
		private Button btnRestore;
		[SerializeField]
		private Button btnGDPR;

		[Space(10)]
		[SerializeField]
		private Image imgAudio;
		[SerializeField]
		private Image imgMusic;
		[SerializeField]
		private Image imgVibro;
		[SerializeField]
		private Sprite spAudioEnabled;
		[SerializeField]
		private Sprite spAudioDisabled;
		[SerializeField]
		private Sprite spMusicEnabled;
		[SerializeField]
		private Sprite spMusicDisabled;
		[SerializeField]
		private Sprite spVibroEnabled;
		[SerializeField]
		private Sprite spVibroDisabled;
		
		//_SKINS_
		[Space(10)]
		[Header("_SKINS_")]
		[SerializeField]
		private Canvas canvasSkins;
		[SerializeField]
		private CanvasGroup cgSkins;
		[SerializeField]
		private UISkin[] uiSkins;
		[SerializeField]
		private Button btnBackSkins;

		//_ENVIRO_
		[Space(10)]
		[Header("_ENVIRO_")]
		[SerializeField]
		private Canvas canvasEnviro;
		[SerializeField]
		private CanvasGroup cgEnviro;
		[SerializeField]
		private UIEnviro[] uiEnviros;
		[SerializeField]
		private Button btnBackEnviro;
		
		//_InGAME_
		[Space(10)]
		[Header("_InGAME_")]
		
		[SerializeField]
		private Canvas canvasInGame;
		[SerializeField]
		private CanvasGroup cgProgress;
		[SerializeField]
		private Image imgProgressBar;
		[SerializeField]
		private Text txtPercent;
		[SerializeField]
		private Text txtLevelCurrent;
		[SerializeField]
		private Text txtLevelNext;
		[SerializeField]
		private Text txtNext;
		[SerializeField]
		private Text txtReplay;
		[SerializeField]
		private Button btnRestart;
		[SerializeField]
		private Button btnNext;
		[SerializeField]
		private CanvasGroup cgScore;
		[SerializeField]
		private Image imgBestIcon;
		[SerializeField]
		private Text txtScore;
		[SerializeField]
		private CanvasGroup cgCoin;
		[SerializeField]
		private Text txtCoin;
		[SerializeField]
		private CanvasGroup cgLevelPass;
        [SerializeField]
        private CanvasGroup cgSecondChance;
        [SerializeField]
        private Image imgTimer;
        [SerializeField]
        private Button btnContinue;
        [SerializeField]
        private Button btnSkip;
        [SerializeField]
        private CanvasGroup cgChest;
		[SerializeField]
		private RectTransform rectChestFX;

		//_POPUP_
		[Space(10)]
		[Header("_POPUP_")]
		[SerializeField]
		private Canvas canvasPopUps;
		[SerializeField]
		private FinishSceneController	finishController;
		[SerializeField]
		private DailyRewardUI			dailyReward;
		[SerializeField]
		private ChestReward 			chestReward;
		
		////Vars

		private bool inSettings = false;

		///Start

		private void Awake()
		{
			// Game_Controller.instance and Monetization_System.instance must already be assigned
			// when this runs, or the event subscriptions below throw.
			instance = this;

			// Each button passes a fixed command string to BtnClick, which dispatches it and then
			// plays the shared click feedback.
			btnRestart.onClick.AddListener(() => { BtnClick("replay"); });
			btnNext.onClick.AddListener(() => { BtnClick("next"); });
			btnSkins.onClick.AddListener(() => { BtnClick("skins"); });
			btnBackSkins.onClick.AddListener(() => { BtnClick("skinsBack"); });
			btnSound.onClick.AddListener(() => { BtnClick("audio"); });
			btnMusic.onClick.AddListener(() => { BtnClick("music"); });
			btnVibro.onClick.AddListener(() => { BtnClick("vibro"); });
			btnSettings.onClick.AddListener(() => { BtnClick("settings"); });
			btnLeader.onClick.AddListener(() => { BtnClick("leader"); });
			btnRate.onClick.AddListener(() => { BtnClick("rate"); });
			btnNoAds.onClick.AddListener(() => { BtnClick("buy"); });
			btnRestore.onClick.AddListener(() => { BtnClick("restore"); });
			btnGDPR.onClick.AddListener(() => { BtnClick("privacy"); });
			btnEnviro.onClick.AddListener(() => { BtnClick("enviro"); });
			btnBackEnviro.onClick.AddListener(() => { BtnClick("enviroBack"); });
			btnContinue.onClick.AddListener(() => { BtnClick("continue"); });
			btnSkip.onClick.AddListener(() => { BtnClick("skip"); });
			
			// All UI input stays off until the delay scheduled in Start ends, so no taps land
			// while the intro, or the daily reward, is appearing.
			uiGlobalInput.enabled = false;

			// A pointer-down anywhere on the play trigger starts the game through
			// OnPointerDownDelegate. The trigger is also switched off here and only turned on by
			// Start's delayed callback or by ShowMain.
			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerDown;
    		entry.callback.AddListener((data) => { OnPointerDownDelegate((PointerEventData)data); });
			eTriggerPlay.triggers.Add(entry);
			eTriggerPlay.enabled = false;

			Game_Controller.instance.OnScoreUpdate 	+= Update_Score;
			Game_Controller.instance.OnCoinUpdate 	+= Update_Coin;
            
            // A failed rewarded video goes down the same fail path as losing a level, so a
            // second-chance offer can appear again if its conditions hold.
            Monetization_System.instance.OnRewardFail += GameToFail;
		}

		private void Start()
		{
			// Input unlocks after 1 second normally. With a daily reward ready it unlocks after 2
			// seconds, which leaves room for the reward popup that opens at 1.5 seconds and hides
			// the main menu and score.
			float initDelay = 1f;
			if (dailyReward.Is_RewardReady())
			{
				initDelay += 1f;
				Run.After(1.5f, () => {
					dailyReward.Show();
					HideMain();
					HideScore();
				});
			}
			
			Run.After(initDelay, () => {
				uiGlobalInput.enabled = true;
				eTriggerPlay.enabled = true;
			});
			
			// The main menu is shown right away, but it cannot be tapped until the delay above
			// ends.
			ShowMain();
		}

		//Main
		private void MainToSkins()
		{
			ShowSkins();
			HideMain();

			// Opening the shop hides the in-game bars and makes the coin counter visible and 1.3
			// times larger, so the balance can be read while buying. SkinsToMain and EnviroToMain
			// put the scale back to 1.
			cgProgress.DOFade(0.0f, 0.2f);
			cgScore.DOFade(0.0f, 0.2f);
			cgLevelPass.DOFade(0.0f, 0.2f);
			cgCoin.DOFade(1.0f, 0.2f);
			cgCoin.transform.DOScale(1.3f, 0.2f);
		}

		//Skins
		private void SkinsToMain()
		{
			HideSkins();
			// Passing false leaves the play trigger off, so tapping the screen cannot start a game
			// while the level-complete screen is up.
			ShowMain(!btnNext.gameObject.activeSelf);

			// An active Next button means the level-complete screen was showing before the shop
			// opened. In that case the play trigger stays off, the level-pass panel is restored
			// instead of the score and progress bar, and the coin counter is faded back out.
			if (btnNext.gameObject.activeSelf)
			{			
				cgLevelPass.DOFade(1.0f, 0.2f);
				cgCoin.DOFade(0.0f, 0.2f);
			}
			else
			{
				cgScore.DOFade(1.0f, 0.2f);
				cgProgress.DOFade(1.0f, 0.2f);
			}
			cgCoin.transform.DOScale(1.0f, 0.2f);
		}
		
		//Main
		private void MainToEnviro()
		{
			ShowEnviro();
			HideMain();

			cgProgress.DOFade(0.0f, 0.2f);
			cgScore.DOFade(0.0f, 0.2f);
			cgLevelPass.DOFade(0.0f, 0.2f);
			cgCoin.DOFade(1.0f, 0.2f);
			cgCoin.transform.DOScale(1.3f, 0.2f);
		}

		//Enviro
		private void EnviroToMain()
		{
			HideEnviro();
			ShowMain(!btnNext.gameObject.activeSelf);

			// Same restore rule as SkinsToMain: an active Next button means the level-complete
			// screen comes back.
			if (btnNext.gameObject.activeSelf)
			{			
				cgLevelPass.DOFade(1.0f, 0.2f);
				cgCoin.DOFade(0.0f, 0.2f);
			}
			else
			{
				cgScore.DOFade(1.0f, 0.2f);
				cgProgress.DOFade(1.0f, 0.2f);
			}
			cgCoin.transform.DOScale(1.0f, 0.2f);
		}
		
		//UIController
		public void MainToGame()
		{
			HideMain();
			HideBest();
			ShowChest();

			// Setting the flag to true before the toggle makes SwitchSettings always close the
			// settings panel, whatever state it was in.
			inSettings = true;
			SwitchSettings();

			// Marks the game as ready only after the menu has been dismissed.
			Game_Controller.instance.ready = true;
		}

		public void PreGameToFinish()
		{
			HideChest();

			// The chest popup is filled with the current count before it is shown. Its Show runs
			// through Run.After with a zero delay, not in this call.
			chestReward.Init(Game_Controller.instance.GetChestCount());
			Run.After(0.0f, () => { chestReward.Show(); });
		}

		public void GameToFinish()
		{
			// Bonus levels get the BONUS / LEVEL screen; normal levels show the completed level
			// number.
			if (Game_Controller.instance.bonusMode)
			{
				ShowFinishBonus();
			}
			else
			{
				ShowFinish();
			}
		}

        public void GameToFail()
        {
			bool hasSecond = false;
            // A second chance is offered only past 30% progress, once per level, and only if a
            // rewarded video is ready. For example, at 0.25 progress the fail screen shows at
            // once; at 0.6 with the continue unused and a video loaded, the countdown offer
            // appears instead.
            if (Game_Controller.instance.Get_LevelProgress() > 0.3f
                && !Game_Controller.instance.continueUsed
                && Monetization_System.instance.Is_RewardReady())
            {
                hasSecond = true;
                ShowSecondChance();
            }

            if (!hasSecond)
            {
                ShowFail();
            }
			HideChest();
        }

        public void FailToGame()
        {
            HideFail();
            HideFinish();
        }

		/// <summary>
		/// Returns to the main menu with the best score. showAD false skips the interstitial check,
		/// for example when replaying without an ad.
		/// </summary>
		public void Restart(bool showAD = true)
		{
            HideFail();
			HideFinish();

			ShowBest();
			ShowMain();

			Game_Controller.instance.ready = false;

            if (showAD)
            {
                Monetization_System.instance.Check_Inter();
            }
		}

		/// <summary>
		/// Goes straight into the next level's in-game view with the score and chest counter,
		/// without passing through the main menu.
		/// </summary>
		public void Next()
		{
			HideFail();
			HideFinish();

			HideBest();
            HideMain();

			ShowScore();
			ShowChest();

            Monetization_System.instance.Check_Inter();
		}
        ///Functions

        public void Load_AudioVibro()
        {
            // Audio / Music / Vibration Section //
            if (PlayerPrefs.GetInt("Settings.audio") == 1)
            {
                // Audio Controls //
                Audio_Manager.instance.Mute(false);
                imgAudio.sprite = spAudioEnabled;
            }
            else
            {
                // Audio Controls //	
                Audio_Manager.instance.Mute(true);
                imgAudio.sprite = spAudioDisabled;
            }

            if (PlayerPrefs.GetInt("Settings.music") == 1)
            {
                // Music Controls // 
                Music_Controller.instance.Mute(false);
                imgMusic.sprite = spMusicEnabled;
            }
            else
            {
                // Music Controls // 
                Music_Controller.instance.Mute(true);
                imgMusic.sprite = spMusicDisabled;
            }

            if (PlayerPrefs.GetInt("Settings.vibro") == 1)
            {
                Vibro_Controller.instance.Vibrate_ON();
                imgVibro.sprite = spVibroEnabled;
            }
            else
            {
                Vibro_Controller.instance.Vibrate_OFF();
                imgVibro.sprite = spVibroDisabled;
            }
        }

		/// <summary>
		/// Toggles from the live mute state of Audio_Manager rather than from PlayerPrefs, so the
		/// icon always follows the manager.
		/// </summary>
		private void SwitchAudio()
		{
			// Audio / Music / Vibration Section //
			if (Audio_Manager.instance.Is_Muted())
			{
				// Audio Controls //
				Audio_Manager.instance.Mute(false);
				imgAudio.sprite = spAudioEnabled;
			}
			else
			{
				// Audio Controls //	
				Audio_Manager.instance.Mute(true);
				imgAudio.sprite = spAudioDisabled;
			}
		}

		private void SwitchMusic()
		{
			if (Music_Controller.instance.Is_Muted())
			{
				// Music Controls // 
				Music_Controller.instance.Mute(false);
				imgMusic.sprite = spMusicEnabled;
			}
			else
			{
				// Music Controls // 
				Music_Controller.instance.Mute(true);
				imgMusic.sprite = spMusicDisabled;
			}
		}

		private void SwitchVibro()
		{ 
			// Vibro_Controller reports its off state through Is_Muted, the same query the sound
			// toggles use.
			if (Vibro_Controller.instance.Is_Muted())
			{
				Vibro_Controller.instance.Vibrate_ON();
				imgVibro.sprite = spVibroEnabled;
			}
			else
			{
				Vibro_Controller.instance.Vibrate_OFF();
				imgVibro.sprite = spVibroDisabled;
			}
		}

		private void SwitchSettings()
		{
			inSettings = !inSettings;

			// Opening slides the six buttons to x = 0 with staggered delays of 0 to 0.2 seconds.
			// Closing sends them to x = 230, except GDPR, which leaves to x = -230 on the other
			// side.
			if (inSettings)
			{
				btnRate.transform.DOLocalMoveX(0, 0.2f).SetEase(Ease.OutCubic);
				btnRestore.transform.DOLocalMoveX(0, 0.2f).SetDelay(0.2f).SetEase(Ease.OutCubic);
				btnVibro.transform.DOLocalMoveX(0, 0.2f).SetDelay(0.05f).SetEase(Ease.OutCubic);
                btnGDPR.transform.DOLocalMoveX(0, 0.2f).SetDelay(0.05f).SetEase(Ease.OutCubic);
				btnSound.transform.DOLocalMoveX(0, 0.2f).SetDelay(0.1f).SetEase(Ease.OutCubic);
				btnMusic.transform.DOLocalMoveX(0, 0.2f).SetDelay(0.15f).SetEase(Ease.OutCubic);
			}
			else
			{
				btnRate.transform.DOLocalMoveX(230, 0.2f).SetEase(Ease.OutCubic);
				btnRestore.transform.DOLocalMoveX(230, 0.2f).SetDelay(0.2f).SetEase(Ease.OutCubic);
				btnSound.transform.DOLocalMoveX(230, 0.2f).SetDelay(0.1f).SetEase(Ease.OutCubic);
				btnMusic.transform.DOLocalMoveX(230, 0.2f).SetDelay(0.15f).SetEase(Ease.OutCubic);
				btnGDPR.transform.DOLocalMoveX(-230, 0.2f).SetDelay(0.05f).SetEase(Ease.OutCubic);
				btnVibro.transform.DOLocalMoveX(230, 0.2f).SetDelay(0.05f).SetEase(Ease.OutCubic);
			}
		}

		////UI

		public void ShowMain(bool playTrigger = true)
		{
			canvasMain.enabled = true;
			eTriggerPlay.enabled = playTrigger;

			// A hide fade still running is killed, so its callback cannot switch the canvas off.
			cgButtons.DOKill();
			cgButtons.DOFade(1.0f, 0.3f).SetEase(Ease.OutCubic);
			btnSkins.transform.DOLocalMoveX(0.0f, 0.3f).SetEase(Ease.OutBack);
			btnEnviro.transform.DOLocalMoveX(0.0f, 0.3f).SetDelay(0.1f).SetEase(Ease.OutBack);
			btnNoAds.transform.DOLocalMoveX(0.0f, 0.3f).SetDelay(0.2f).SetEase(Ease.OutBack);
			btnSettings.transform.DOLocalMoveX(0.0f, 0.3f).SetDelay(0.3f).SetEase(Ease.OutBack);
			btnLeader.transform.DOLocalMoveX(0.0f, 0.3f).SetDelay(0.4f).SetEase(Ease.OutBack);
			// When some locked shop item is affordable, the badge is shown and the button icon
			// wobbles and pulses forever. ShowSkins stops the animation and clears the badge. The
			// icon's rotation and scale are reset first so that repeated calls do not stack on a
			// half-played tween.
			if (IsEnoughCoinToUnlockSkins())
			{
				goNotifySkins.SetActive(true);
				Transform tIcon = btnSkins.transform.Find("imgIcon");
				tIcon.DOKill();
				tIcon.localEulerAngles = Vector3.zero;
				tIcon.localScale = Vector3.one;
				tIcon.DOPunchRotation(new Vector3(0.0f, 0.0f, 25.0f), 2.0f, 10, 10.0f).SetLoops(-1, LoopType.Restart);
				tIcon.DOScale(1.25f, 1.0f).SetEase(Ease.OutCubic).SetLoops(-1, LoopType.Yoyo);
			}
			if (IsEnoughCoinToUnlockEnviro())
			{
				goNotifyEnviros.SetActive(true);
				Transform tIcon = btnEnviro.transform.Find("imgIcon");
				tIcon.DOKill();
				tIcon.localEulerAngles = Vector3.zero;
				tIcon.localScale = Vector3.one;
				tIcon.DOPunchRotation(new Vector3(0.0f, 0.0f, 25.0f), 2.0f, 10, 10.0f).SetLoops(-1, LoopType.Restart);
				tIcon.DOScale(1.25f, 1.0f).SetEase(Ease.OutCubic).SetLoops(-1, LoopType.Yoyo);
			}
		}

		private void HideMain()
		{
			// The canvas is disabled only after the fade completes, so the fade stays visible. A
			// ShowMain that comes before the 0.3 second fade ends kills this fade and its callback.
			cgButtons.DOFade(0.0f, 0.3f).SetEase(Ease.OutCubic).OnComplete(() => { canvasMain.enabled = false; });
			// Shop buttons slide off to the left (-250) and the other buttons to the right (250).
			// ShowMain brings them back to 0.
			btnSkins.transform.DOLocalMoveX(-250.0f, 0.2f).SetEase(Ease.OutCubic);
			btnEnviro.transform.DOLocalMoveX(-250.0f, 0.2f).SetEase(Ease.OutCubic);
			btnNoAds.transform.DOLocalMoveX(250.0f, 0.2f).SetEase(Ease.OutCubic);
			btnSettings.transform.DOLocalMoveX(250.0f, 0.2f).SetEase(Ease.OutCubic);
			btnLeader.transform.DOLocalMoveX(250.0f, 0.2f).SetEase(Ease.OutCubic);
		}

		public void Update_ProgressBar(float _amount)
		{
			// _amount is an Image fill amount, where 0 is empty and 1 is full. The bar tweens to
			// it over 0.3 seconds rather than jumping.
			imgProgressBar.DOFillAmount(_amount, 0.3f).SetEase(Ease.OutCubic);
		}

		/// <summary>
		/// Shows _level and _level + 1, shrinking the font as the digit count grows. For example,
		/// level 9 gives "9" at 70 and "10" at 55. Four or more characters match no case and keep
		/// the previous size. The bar is emptied for the new level.
		/// </summary>
		public void Update_Level(int _level)
		{
			txtLevelCurrent.text = _level.ToString();
			txtLevelNext.text	 = (_level + 1).ToString();

			if (txtLevelCurrent.text.Length == 1)
			{
				txtLevelCurrent.fontSize = 70;
			}
			if (txtLevelCurrent.text.Length == 2)
			{
				txtLevelCurrent.fontSize = 55;
			}
			if (txtLevelCurrent.text.Length == 3)
			{
				txtLevelCurrent.fontSize = 45;
			}
			
			if (txtLevelNext.text.Length == 1)
			{
				txtLevelNext.fontSize = 70;
			}
			if (txtLevelNext.text.Length == 2)
			{
				txtLevelNext.fontSize = 55;
			}
			if (txtLevelNext.text.Length == 3)
			{
				txtLevelNext.fontSize = 45;
			}
			
			imgProgressBar.DOFillAmount(0f, 0.3f).SetEase(Ease.OutCubic);
		}

		public void UnlockNextSkin()
		{
			// The count of already unlocked non-priced skins is used as the uiSkins index of the
			// next one to unlock. For example, with 3 unlocked, uiSkins[3] is unlocked and
			// selected. Once all are unlocked, a random color set is applied instead.
			int index = Skin_Controller.instance.Get_NonPricedUnlockedSkinsCount();
			if (!Skin_Controller.instance.Is_AllNonPricedSkinsUnlocked())
			{
				uiSkins[index].Unlock();
				SelectSkinUI(uiSkins[index]);
			}
			else
			{
				Color_Controller.instance.Set_RandomIndex();
				Color_Controller.instance.Update_Colors();
			}
		}

		private void ShowScore()
		{
			cgScore.DOFade(1.0f, 0.3f);
		}

		private void HideScore()
		{
			cgScore.DOFade(0.0f, 0.3f);
		}
		
		private void ShowBest()
		{
			// The score text returns to y = 0 and shows the best score next to the best icon.
			// HideBest moves it up to y = 110 for live play.
			txtScore.GetComponent<RectTransform>().DOAnchorPosY(0.0f, 0.15f).SetEase(Ease.OutCubic);
			txtScore.text = Game_Controller.instance.GetBest().ToString();
			imgBestIcon.enabled = true;
		}

		private void HideBest()
		{
			txtScore.GetComponent<RectTransform>().DOAnchorPosY(110, 0.15f).SetEase(Ease.OutCubic);
			imgBestIcon.enabled = false;
		}

		public void Update_Score(int _score)
		{
			txtScore.text = _score.ToString();
			// The score pops to 2.2 and then settles at 1.8, its resting scale during play.
			txtScore.transform.DOScale(2.2f, 0.1f)
							  .OnComplete(() => { txtScore.transform.DOScale(1.8f, 0.3f).SetEase(Ease.OutCubic); });
		}

		private void ShowCoin()
		{
			cgCoin.DOFade(1.0f, 0.3f);
		}

		private void HideCoin()
		{
			cgCoin.DOFade(0.0f, 0.3f);
		}

		public void Update_Coin(int _coin)
		{
			txtCoin.text = _coin.ToString();
			// Only the first child of the coin text (child 0) pulses, from 1.7 back to 1, so the
			// number itself keeps its size.
			txtCoin.transform.GetChild(0).DOScale(1.7f, 0.1f)
							  .OnComplete(() => { txtCoin.transform.GetChild(0).DOScale(1.0f, 0.3f).SetEase(Ease.OutCubic); });
		}

		public Vector3 GetCoinWorldPos()
		{
			// The coin counter's x and y are passed to the main camera as a screen point, and z =
			// 1.5 puts the result 1.5 units in front of the camera.
			Vector3 result = cgCoin.transform.position;

			Vector3 wPos = Camera.main.ScreenToWorldPoint(new Vector3(result.x, result.y, 1.5f));

			return wPos;
		}

		private void ShowFail()
		{
            // Progress is truncated, not rounded. For example, 0.457 becomes 45, which shows "45%
            // COMPLETED".
            int _percent = (int)(Game_Controller.instance.Get_LevelProgress() * 100f);
            txtPercent.text = _percent.ToString() + "% COMPLETED";
            txtPercent.DOFade(1.0f, 0.3f);
			txtReplay.DOFade(1.0f, 0.3f);
			btnRestart.gameObject.SetActive(true);
		}

		private void HideFail()
		{
			txtPercent.DOFade(0.0f, 0.3f);
			txtReplay.DOFade(0.0f, 0.3f);
			btnRestart.gameObject.SetActive(false);
		}

		private void ShowFinish()
		{
			cgProgress.DOFade(0.0f, 0.3f);
			HideScore();
			HideCoin();
			cgLevelPass.DOFade(1.0f, 0.3f);

			// Child 0 of the level-pass group is the title and child 1 is the number.
			// ShowFinishBonus writes to the same two children.
			cgLevelPass.transform.GetChild(0).GetComponent<Text>().text = "LEVEL";

			Transform transLevelTxt = cgLevelPass.transform.GetChild(1);
			
			// Old tweens are killed and the transform is reset, so the endless rotate and scale
			// loops start fresh each time the screen opens.
			transLevelTxt.DOKill();
			transLevelTxt.localScale = Vector3.one;
			transLevelTxt.localEulerAngles = new Vector3(0f, 0f, 20f);
			transLevelTxt.DOLocalRotate(new Vector3(0f, 0f, -10f), 0.6f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
			transLevelTxt.DOScale(1.2f, 0.3f).SetEase(Ease.InSine).OnComplete(() => {
				transLevelTxt.DOScale(1f, 0.3f).SetEase(Ease.OutSine);
			}).SetLoops(-1, LoopType.Yoyo);
			// Shows one less than Get_Level, so by this point the current level already counts as
			// the next one. For example, Get_Level 12 displays 11.
			transLevelTxt.GetComponent<Text>().text = (Game_Controller.instance.Get_Level() - 1).ToString();

			// The Next prompt and its button appear half a second after the finish screen. The
			// prompt pulses with 50 yoyo loops, which is 25 grow-and-shrink cycles, and then
			// stops.
			Run.After(0.5f, () => {
				txtNext.DOFade(1.0f, 0.3f);
				txtNext.transform.DOKill();
				txtNext.transform.localScale = Vector3.one;
				txtNext.transform.DOScale(1.2f, 0.3f).SetLoops(50, LoopType.Yoyo);

				btnNext.gameObject.SetActive(true);
			});
		}

		private void HideFinish()
		{    
			cgLevelPass.DOFade(0.0f, 0.3f);
			txtNext.DOFade(0.0f, 0.3f);
			// Hiding the Next button also clears the flag that SkinsToMain and EnviroToMain read
			// to restore the level-complete screen.
			btnNext.gameObject.SetActive(false);
			
			cgProgress.DOFade(1.0f, 0.3f);
			txtScore.enabled = true;

			Transform transLevelTxt = cgLevelPass.transform.GetChild(1);

			// Stops the endless rotation and scale loops that ShowFinish started on the level
			// number.
			transLevelTxt.DOKill();

			Run.After(1.2f, () => { finishController.Hide(); });
			ShowCoin();
		}

        private void ShowSecondChance()
        {
            // The offer starts fully transparent and fades in. The timer fill restarts from empty,
            // so each offer gets the full 4 seconds.
            cgSecondChance.gameObject.SetActive(true);
            cgSecondChance.alpha = 0.0f;
            cgSecondChance.DOFade(1.0f, 0.2f);
            imgTimer.fillAmount = 0.0f;
            // If the player neither continues nor skips within 4 seconds, the offer closes by
            // itself and the fail screen follows.
            imgTimer.DOFillAmount(1.0f, 4.0f).SetEase(Ease.Linear).OnComplete(() => {
                HideSecondChance();
                ShowFail();
            });
        }

        private void HideSecondChance()
        {
            // Killing the fill tween keeps its completion callback from running, so pressing skip
            // or continue cannot show the fail screen a second time when the timer would have
            // ended.
            imgTimer.DOKill();
            cgSecondChance.alpha = 0.0f;
            cgSecondChance.gameObject.SetActive(false);
        }

        private void ShowChest()
        {
			cgChest.DOFade(1.0f, 0.3f).SetEase(Ease.OutCubic);
        }

        private void HideChest()
        {
            // The chest icons are only turned off after the fade finishes, so they fade out
            // instead of vanishing.
            cgChest.DOFade(0.0f, 0.3f).SetEase(Ease.OutCubic).OnComplete(() => {
				ResetChests();
			});
        }

		private void ResetChests()
		{
			Transform parent = cgChest.transform;
			for (int i = 0; i < parent.childCount; i++)
			{
				parent.GetChild(i).gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Each child of the chest group is one slot. The first inactive slot is shown with an
		/// elastic pop from 0.8 to 1, and the burst effect is placed on it at scale 3 and shrinks
		/// to 0 in 0.1 seconds. If every slot is already active, nothing happens.
		/// </summary>
		public void AddChest()
		{
			Transform parent = cgChest.transform;
			for (int i = 0; i < parent.childCount; i++)
			{
				Transform t = parent.GetChild(i);
				if (!t.gameObject.activeSelf)
				{
					t.gameObject.SetActive(true);

					t.localScale = Vector3.one * 0.8f;
					t.DOScale(1f, 0.3f).SetEase(Ease.OutElastic, 3f);

					rectChestFX.position = t.position;
					rectChestFX.localScale = Vector3.one * 3f;
					rectChestFX.DOScale(0f, 0.1f).SetEase(Ease.InQuart);

					break;
				}
			}
		}

		/// <summary>
		/// Returns the slot that AddChest would fill next, the first inactive child, converted the
		/// same way as GetCoinWorldPos. If every slot is active, the result stays Vector3.zero and
		/// maps from the screen's bottom-left corner.
		/// </summary>
		public Vector3 GetChestWorldPos()
		{
			Vector3 result = Vector3.zero;
			Transform parent = cgChest.transform;
			for (int i = 0; i < parent.childCount; i++)
			{
				if (!parent.GetChild(i).gameObject.activeSelf)
				{
					result = parent.GetChild(i).position;
					break;
				}
			}

			Vector3 wPos = Camera.main.ScreenToWorldPoint(new Vector3(result.x, result.y, 1.5f));
			return wPos;
		}

		////

		public void ShowSkins()
		{
			canvasSkins.enabled = true;
			cgSkins.DOFade(1.0f, 0.3f).SetEase(Ease.OutCubic);
			cgSkins.GetComponent<RectTransform>().DOAnchorPosY(0.0f, 0.3f).SetEase(Ease.OutCubic);
			// The scroll content is put back to the top each time the shop opens.
			cgSkins.transform.Find("scroller").Find("content").GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);

			UpdateSkins();

			// Clears the badge and the endless icon animation that ShowMain started.
			goNotifySkins.SetActive(false);
			
			Transform tIcon = btnSkins.transform.Find("imgIcon");
			tIcon.DOKill();
			tIcon.localEulerAngles = Vector3.zero;
			tIcon.localScale = Vector3.one;

		}

        public void HideSkins()
		{
			cgSkins.GetComponent<RectTransform>().DOAnchorPosY(-130, 0.3f).SetEase(Ease.OutCubic);
			cgSkins.DOFade(0.0f, 0.3f).SetEase(Ease.OutCubic).OnComplete(() => { canvasSkins.enabled = false; });
			// Coins are saved when the shop closes, which covers any purchases made inside it.
			Game_Controller.instance.SaveCoins();
		}

		public void InitSkins()
		{
			// Each UI entry's ID is looked up in Skin_Controller to get its sprite and image size.
			for (int i = 0; i < uiSkins.Length; i++)
			{
				string _ID = uiSkins[i].Get_ID();
				Skin skin = Skin_Controller.instance.Get_Skin(_ID);

				uiSkins[i].Set_Data(skin.spriteUI, skin.imageSize);
			}
		}

		public void UpdateSkins()
		{
			// Every entry is deselected first, so only the current skin ends up highlighted.
			// Locked, priced, non-daily skins get a badge when the balance covers the price and
			// lose it when it does not.
			DeselectSkinsAll();

			for (int i = 0; i < uiSkins.Length; i++)
			{
				Skin skin = Skin_Controller.instance.Get_Skin(uiSkins[i].Get_ID());
				uiSkins[i].Update_State(skin.Is_Locked());
				
				if (skin == Skin_Controller.instance.Get_currentSkin())
				{
					uiSkins[i].Enable_Selection();
				}
				
				if (skin.Is_Locked() && uiSkins[i].HasPrice() && !uiSkins[i].IsDailySkin())
				{
					if (uiSkins[i].GetPrice() <= Game_Controller.instance.GetCoins())
					{
						uiSkins[i].Set_Notify();
					}
					else
					{
						uiSkins[i].Remove_Notify();
					}
				}
			}
		}

		public void SelectSkinUI(UISkin uiSkin)
		{
			Skin skin = Skin_Controller.instance.Get_Skin(uiSkin.Get_ID());

			// Locked skins that have no price, or that are daily skins, do nothing when tapped.
			if (skin.Is_Locked())
			{
				if (uiSkin.HasPrice() && !uiSkin.IsDailySkin())
				{
					int curCoins = Game_Controller.instance.GetCoins();
					int price = uiSkin.GetPrice();

					if (curCoins >= price)
					{
						// The price is taken off as a negative AddCoin. After Unlock, the repeat
						// call takes the unlocked branch if the skin now reports unlocked, which
						// selects it, and UpdateSkins then refreshes the badges for the new
						// balance.
						Game_Controller.instance.AddCoin( -1 * price );
						uiSkin.Unlock();
						SelectSkinUI(uiSkin);
						UpdateSkins();
					}
					else
					{
						// With too few coins, a sound plays and the coin counter pulses at its
						// current value.
						Audio_Manager.instance.Play(10, 1);
						UI_Controller.instance.Update_Coin(Game_Controller.instance.GetCoins());
					}
				}
			}
			else
			{
				// Selecting a skin also applies that skin's color data to the scene.
				Skin_Controller.instance.Set_currentSkin(skin.ID);
				Color_Controller.instance.Set_ActiveData(skin.colorData);
				Color_Controller.instance.Update_Colors();
				DeselectSkinsAll();
				uiSkin.Remove_Notify();
				uiSkin.Enable_Selection();
			}
		}

		/// <summary>
		/// Linear search by ID. It returns the first match, or null if no entry has that ID.
		/// </summary>
		public UISkin GetUISkin(string _ID)
		{
			for (int i = 0; i < uiSkins.Length; i++)
			{
				if (uiSkins[i].Get_ID() == _ID)
				{
					return uiSkins[i];
				}
			}
			return null;
		}

		/// <summary>
		/// True as soon as one locked, priced, non-daily skin costs no more than the current coins.
		/// This is the same test UpdateSkins uses for badges.
		/// </summary>
		public bool IsEnoughCoinToUnlockSkins()
		{
			for (int i = 0; i < uiSkins.Length; i++)
			{
				if (uiSkins[i].HasPrice() 
					&& !uiSkins[i].IsDailySkin()
					&& Skin_Controller.instance.Get_Skin(uiSkins[i].Get_ID()).Is_Locked()
				 	&& uiSkins[i].GetPrice() <= Game_Controller.instance.GetCoins())
				{
					return true;
				}
			}
			return false;
		}

		private void DeselectSkinsAll()
		{
			for (int i = 0; i < uiSkins.Length; i++)
			{
				uiSkins[i].Disable_Selection();
			}
		}
		
		////

		public void ShowEnviro()
		{
			canvasEnviro.enabled = true;
			cgEnviro.DOFade(1.0f, 0.3f).SetEase(Ease.OutCubic);
			// The environment panel rests at y = -50 and slides down to -200 when hidden.
			cgEnviro.GetComponent<RectTransform>().DOAnchorPosY(-50, 0.3f).SetEase(Ease.OutCubic);

			UpdateEnviros();

			goNotifyEnviros.SetActive(false);		

			Transform tIcon = btnEnviro.transform.Find("imgIcon");
			tIcon.DOKill();
			tIcon.localEulerAngles = Vector3.zero;
			tIcon.localScale = Vector3.one;
		}

        public void HideEnviro()
		{
			cgEnviro.GetComponent<RectTransform>().DOAnchorPosY(-200, 0.3f).SetEase(Ease.OutCubic);
			cgEnviro.DOFade(0.0f, 0.3f).SetEase(Ease.OutCubic).OnComplete(() => { canvasEnviro.enabled = false; });
			Game_Controller.instance.SaveCoins();
		}

		public void InitEnviro()
		{
			for (int i = 0; i < uiEnviros.Length; i++)
			{
				string _ID = uiEnviros[i].Get_ID();
				Enviro enviro = Enviro_Controller.instance.Get_Enviro(_ID);

				uiEnviros[i].Set_Data(enviro.spriteUI, enviro.imageSize);
			}
		}

		public void UpdateEnviros()
		{
			DeselectEnviroAll();

			for (int i = 0; i < uiEnviros.Length; i++)
			{
				Enviro enviro = Enviro_Controller.instance.Get_Enviro(uiEnviros[i].Get_ID());
				uiEnviros[i].Update_State(enviro.Is_Locked());
				
				if (enviro == Enviro_Controller.instance.Get_currentEnviro())
				{
					uiEnviros[i].Enable_Selection();
				}
				
				// Unlike skins, environments have no daily exception: any locked, priced entry
				// gets an affordability badge.
				if (enviro.Is_Locked() && uiEnviros[i].HasPrice())
				{
					if (uiEnviros[i].GetPrice() <= Game_Controller.instance.GetCoins())
					{
						uiEnviros[i].Set_Notify();
					}
					else
					{
						uiEnviros[i].Remove_Notify();
					}
				}
			}
		}

		public void SelectEnviroUI(UIEnviro uiEnviro)
		{
			Enviro enviro = Enviro_Controller.instance.Get_Enviro(uiEnviro.Get_ID());

			if (enviro.Is_Locked())
			{
				if (uiEnviro.HasPrice())
				{
					int curCoins = Game_Controller.instance.GetCoins();
					int price = uiEnviro.GetPrice();

					// Same buy-then-select flow as SelectSkinUI, without a daily-skin check and
					// without changing colors when selected.
					if (curCoins >= price)
					{
						Game_Controller.instance.AddCoin( -1 * price );
						uiEnviro.Unlock();
						SelectEnviroUI(uiEnviro);
						UpdateEnviros();
					}
					else
					{
						Audio_Manager.instance.Play(10, 1);
						UI_Controller.instance.Update_Coin(Game_Controller.instance.GetCoins());
					}
				}
			}
			else
			{
				Enviro_Controller.instance.Set_currentEnviro(enviro.ID);
				DeselectEnviroAll();
				uiEnviro.Remove_Notify();
				uiEnviro.Enable_Selection();
			}
		}

		public UIEnviro GetUIEnviro(string _ID)
		{
			for (int i = 0; i < uiEnviros.Length; i++)
			{
				if (uiEnviros[i].Get_ID() == _ID)
				{
					return uiEnviros[i];
				}
			}
			return null;
		}

		public bool IsEnoughCoinToUnlockEnviro()
		{
			for (int i = 0; i < uiEnviros.Length; i++)
			{
				if (uiEnviros[i].HasPrice()
					&& Enviro_Controller.instance.Get_Enviro(uiEnviros[i].Get_ID()).Is_Locked()
				 	&& uiEnviros[i].GetPrice() <= Game_Controller.instance.GetCoins())
				{
					return true;
				}
			}
			return false;
		}

		private void DeselectEnviroAll()
		{
			for (int i = 0; i < uiEnviros.Length; i++)
			{
				uiEnviros[i].Disable_Selection();
			}
		}
		
		////

		public DailyRewardUI Get_DailyUI()
		{
			return dailyReward;
		}

		/// <summary>
		/// Brings back the score and main menu that Start hid when the daily reward opened.
		/// </summary>
		public void DailyCloseCallback()
		{
			ShowScore();
			ShowMain();
		}

		private void ShowFinishBonus()
		{
			cgProgress.DOFade(0.0f, 0.3f);
			HideScore();
			HideCoin();
			cgLevelPass.DOFade(1.0f, 0.3f);

			// The two level-pass labels read "BONUS" and "LEVEL" here. Rotation is reset and no
			// loop is started, so they stay still, unlike the normal finish screen.
			cgLevelPass.transform.GetChild(0).GetComponent<Text>().text = "BONUS";

			Transform transLevelTxt = cgLevelPass.transform.GetChild(1);
			
			transLevelTxt.DOKill();
			transLevelTxt.localScale = Vector3.one;
			transLevelTxt.localEulerAngles = Vector3.zero;
			transLevelTxt.GetComponent<Text>().text = "LEVEL";

			Run.After(0.5f, () => {
				txtNext.DOFade(1.0f, 0.3f);
				txtNext.transform.DOKill();
				txtNext.transform.localScale = Vector3.one;
				txtNext.transform.DOScale(1.2f, 0.3f).SetLoops(50, LoopType.Yoyo);

				btnNext.gameObject.SetActive(true);
			});
		}

		public void Update_LevelBonus()
		{
			// Bonus levels show no level numbers; the labels are cleared and the bar is reset to
			// empty.
			txtLevelCurrent.text = string.Empty;
			txtLevelNext.text	 = string.Empty;

			imgProgressBar.DOFillAmount(0f, 0.3f).SetEase(Ease.OutCubic);
		}

		////

		public void BtnClick(string str)
		{
			switch (str)
			{
				case "play":
					MainToGame();
					break;
				case "replay":
					// The game state is reset before the menu is rebuilt, so ShowBest reads the
					// best score after Init.
					Game_Controller.instance.Init(true);
					Restart();
					break;
				case "next":
					Next();
                    JumpDownScene.instance.Init();
                    break;
				case "skins":
					MainToSkins();
					break;
				case "skinsBack":
					SkinsToMain();
					break;
                case "enviro":
					MainToEnviro();
					break;
				case "enviroBack":
					EnviroToMain();
					break;
				case "settings":
					SwitchSettings();
					break;
				case "audio":
					SwitchAudio();
					break;
				case "music":
					SwitchMusic();
					break;
				case "vibro":
					SwitchVibro();
					break;
				case "leader":
					Monetization_System.instance.Show_LeaderBoard();
					break;
				case "privacy":
					Application.OpenURL("http://games.publisher.example/en/PrivacyPolicy.html");
					break;
				case "rate":
					NativeReviewRequest.RequestReview();
					break;
				case "restore":
                    Monetization_System.instance.Restore();
					break;
				case "buy":
                    Monetization_System.instance.Purchase();
					break;
                case "skip":
                    HideSecondChance();
                    ShowFail();
                    break;
                case "continue":
                    Monetization_System.instance.Show_RewardVideo();
                    // The reward video is requested first and then the offer closes. A failed
                    // video comes back through OnRewardFail to GameToFail.
                    HideSecondChance();
                    break;
			}

			// The click sound and soft vibration run after every command, including strings that
			// match no case.
			Audio_Manager.instance.PlayUI();
			Vibro_Controller.instance.Vibrate_Soft();
		}

		public void OnPointerDownDelegate(PointerEventData data)
		{
			// A tap on the play area goes straight to MainToGame instead of through BtnClick, so
			// no click sound or vibration plays.
			MainToGame();

			Game_Controller.instance.AddScore(0);
			// Game input is unlocked only after the menu has been dismissed and the game marked
			// ready.
			Game_Controller.instance.Lock_Input(false);

			Analytics.instance.LevelStart(Game_Controller.instance.Get_Level());
		}
	}
}
