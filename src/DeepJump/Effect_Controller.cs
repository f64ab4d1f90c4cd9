/*
 * Plays the game's visual effects on request: particle bursts, a tube glow, floating score and
 * "perfect" labels, and exploding tile pieces. Colours come from the active theme in
 * Color_Controller or the current skin in Skin_Controller at the moment each effect plays. Score
 * and 2X labels come from fixed pools, with a slot held busy until its DOTween chain finishes; a
 * call finds no slot and does nothing when all are busy. Spawned tile blowers are tracked in
 * tileList and moved under trFXTrashContainer by a Run.After callback, and CleanUP clears the list
 * and destroys what was moved there. Start builds the pool flags, the list and the tube material,
 * so it must run before the effect methods.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace DeepJump
{
	public class Effect_Controller : MonoBehaviour {

		public static Effect_Controller instance;

		[SerializeField] Transform trActiveContainer;
		[SerializeField] Transform trFXTrashContainer;
		[SerializeField] Transform trPivot;

		public Collider collGround;

		[Space (10)]  
		[Header ("_Prefabs_")]  
		[SerializeField] GameObject goPrefHitParticle;
		[SerializeField] GameObject goPrefPerfectParticle;
		[SerializeField] GameObject goPrefSplashParticle;
		[SerializeField] GameObject goPrefWaterSplash;
		[SerializeField] GameObject goPrefLineAura;
		[SerializeField] GameObject[] goPrefTileBlower_s;

		[Space (10)]  
		[Header ("_FX_")]  
		[SerializeField] ParticleSystem particleFinish;
		[SerializeField] ParticleSystem partilceGroundAura;
		[SerializeField] ParticleSystem particlePlatformAura;
		[SerializeField] ParticleSystem particlePlatformLine;
		[SerializeField] ParticleSystem particlePerfect;
		[SerializeField] ParticleSystem particleCoinUI;
		[SerializeField] Light lightSun;
		[SerializeField] Renderer rendTubeFX;
		[SerializeField] Sprite[] lineSprites;
	
		[Space (10)]  
		[Header ("_Scores_")]  
		[SerializeField] Transform[] trAnchors;
		[SerializeField] TextMesh[] tmeshArray;
		[SerializeField] TextMesh tmeshPerfect;
		[SerializeField] SpriteRenderer[] srend_2X_Array;
		[SerializeField] SpriteRenderer spPerfect;
		[SerializeField] Sprite spritePerfect1;
		[SerializeField] Sprite spritePerfect2;
		/// <summary>
		/// One flag per entry of tmeshArray; true means that score label is free to reuse.
		/// </summary>
		bool[] textReadyArray;

		Material matTubeFX;
		List <TileBlower> tileList;


		void Awake () {
			instance = this;
		}

		void Start () {
			// Reading .material gives this renderer its own material instance, which the tube
			// tweens then animate.
			matTubeFX = rendTubeFX.material;	
			textReadyArray = new bool[tmeshArray.Length];
			for (int i=0;i<textReadyArray.Length;i++) {
				textReadyArray [i] = true;
			}

			tileList = new List<TileBlower> ();
		}

		public void DO_HitFX (Vector3 _p, int _count) {
			// The splash is coloured with the active theme's main tile colour and parented under
			// trPivot.
			GameObject go = Instantiate (goPrefWaterSplash);
			Color col = Color_Controller.instance.Get_ActiveData ().colorTile.colorMain;
			go.transform.parent = trPivot;
			go.GetComponent <WaterSplash> ().Process (_p, col, true);
		}

		public void DO_FinishFX () {
			// Invoke finds the method by its string name, so renaming DO_FinishFX_Delayed would
			// stop the effect without a compile error.
			Invoke ("DO_FinishFX_Delayed", 0.2f);
		}
		void DO_FinishFX_Delayed () {
			particleFinish.Play ();

			// OpenTube
			rendTubeFX.enabled = true;
			// Running tweens are killed first, so a fade left by DO_TubeGradientFX cannot fight
			// the fade started here.
			rendTubeFX.transform.DOKill (false);
			matTubeFX.DOKill (false);
			// Fades the tint alpha to 0.1 over 0.1 s after a 0.2 s delay, so it starts 0.4 s after
			// DO_FinishFX.
			matTubeFX.DOFade (0.1f, "_TintColor", 0.1f).SetDelay (0.2f);
			rendTubeFX.transform.localScale = new Vector3 (3.92f, 3.92f, 10f);

			// An endless yoyo shake on the Z scale; it runs until Stop_FinishFX kills the
			// transform's tweens.
			rendTubeFX.transform.DOShakeScale (0.1f, new Vector3 (0, 0, 5), 10, 90, true).SetLoops (-1, LoopType.Yoyo).OnStepComplete (() => {
			});
		}
		public void DO_GroundFX () {
			// MainModule is a struct, but in Unity writes through it go straight to the particle
			// system.
			ParticleSystem.MainModule main = partilceGroundAura.main;
			main.startColor = Skin_Controller.instance.Get_currentSkin ().colorFXAura;
			partilceGroundAura.Play ();
		}
		public void DO_PlatformFX (int _stage = 0) {
			ParticleSystem.MainModule main = particlePlatformAura.main;
			// The size grows with the stage; for example, stage 2 gives 2.3 + 0.3 = 2.6 on X and
			// Y.
			main.startSizeX = 2.3f + _stage * 0.15f;
			main.startSizeY = 2.3f + _stage * 0.15f;
			main.startSizeZ = 1.0f;
			Color _col = Color_Controller.instance.Get_ActiveData ().colorTile.colorMain;	
			_col.a = 0.2f;
			main.startColor = new ParticleSystem.MinMaxGradient (_col);
			particlePlatformAura.Play ();
		}

		public void DO_PerfectFX (Vector3 _p, int _stage, int _count) {
			// The sun brightens to 1 + 0.2 × stage in 0.1 s, then returns to 1 over 0.3 s; stage 3
			// peaks at 1.6.
			lightSun.DOIntensity (1f + _stage*0.2f, 0.1f).OnComplete (()=>{
				lightSun.DOIntensity (1f, 0.3f);
			});

			GameObject go = Instantiate (goPrefPerfectParticle);
			Color col = Color_Controller.instance.Get_ActiveData ().colorTile.colorMain;
			go.transform.parent = trPivot;
			go.GetComponent <WaterSplash> ().Process (_p, col, false);
			DO_TubeGradientFX (_stage);
			 go = Instantiate (goPrefLineAura);
			// The position is set before parenting; assigning transform.parent keeps the world
			// position, so the aura stays at the origin.
			go.transform.position = new Vector3 (0, 0, 0);
			go.transform.parent = trPivot.GetChild (0);
			go.GetComponent <ParticleSystem> ().Play ();
		}

		public void DO_SplashFX (Vector3 v, Skin skin) {
			GameObject go = Instantiate (goPrefSplashParticle);
			go.transform.position = new Vector3 (v.x, 0, v.z);
			go.transform.parent = trActiveContainer;
			ParticleSystem mainSys = go.GetComponent <ParticleSystem> ();
			ParticleSystem.MainModule main = mainSys.main;
			main.startColor = skin.colorFXSplash;
			// Trigger collider slot 0 is pointed at the ground collider.
			mainSys.trigger.SetCollider (0, collGround);

			// The splash prefab needs at least two children carrying particle systems: child 0 for
			// the splash and child 1 for the water.
			ParticleSystem splshChild = (ParticleSystem)go.transform.GetChild (0).GetComponent <ParticleSystem> ();
			ParticleSystem waterChild = (ParticleSystem)go.transform.GetChild (1).GetComponent <ParticleSystem> ();
			ParticleSystem.MainModule splshMain = splshChild.main;
			ParticleSystem.MainModule waterMain = waterChild.main;
			splshMain.startColor = skin.colorFXSplash2;
			// The water child copies the main system's start colour.
			waterMain.startColor = main.startColor;
			mainSys.Play ();
		}

		public void DO_ScoreFX (int _score) {
			Color col = Color_Controller.instance.Get_ActiveData ().colorText3D;
			Color colStart = col;
			Color opacZero = new Color (col.r, col.g, col.b, 0f);
			// Uses the first free label; if every flag is false, the score is not shown.
			for (int i = 0; i < tmeshArray.Length; i++) {
				if (textReadyArray [i]) {
					textReadyArray [i] = false;
					tmeshArray [i].transform.position = trAnchors [1].position;
					tmeshArray [i].transform.DOLocalMoveY (-0.2f, 0.7f).SetEase (Ease.OutQuint);
					tmeshArray [i].transform.localScale = Vector3.one * 0.7f;
					tmeshArray [i].transform.localEulerAngles = Vector3.zero;
					tmeshArray [i].transform.DOScale (1.1f, 0.7f).SetEase (Ease.OutQuint);
					tmeshArray [i].characterSize = 0.02f;
					tmeshArray [i].text = "+" + _score.ToString ();
					tmeshArray [i].color = colStart;
					tmeshArray [i].GetComponent <Renderer> ().enabled = true;

					// The callbacks capture i, and the break below leaves the loop at once, so i
					// still names this slot when the tweens finish.
					DOTween.To (() => tmeshArray [i].color,
						x => tmeshArray [i].color = x, col, 0.4f).SetEase (Ease.OutQuad).OnComplete (() => {

						// The first tween goes from col to col and acts as a 0.4 s hold. This
						// fade-out then takes 0.2 s and frees the slot, about 0.6 s after the
						// start.
						DOTween.To (() => tmeshArray [i].color,
							x => tmeshArray [i].color = x, opacZero, 0.2f).OnComplete (() => {
							textReadyArray [i] = true;
							tmeshArray [i].GetComponent <Renderer> ().enabled = false;
						}); 

					});
					break;
				}
			}
		}
		public void DO_TubeGradientFX (int _stage) {
			Color col = Color_Controller.instance.Get_ActiveData ().colorFXTube;
			// The alpha rises with the stage; stage 4 gives 0.2 + 0.2 = 0.4, a 1.5 s fade and a Z
			// scale of 15 + 20 = 35.
			col.a = 0.2f + _stage * 0.05f;

			float _fadeDuration = 1f;
			if (_stage == 4) {
				_fadeDuration = 1.5f;
			}

			// OpenTube
			rendTubeFX.enabled = true;
			rendTubeFX.transform.DOScaleZ (15+_stage*5, 0.1f).SetEase (Ease.OutQuart);
			// A fade still running would overwrite the colour set next, so it is killed first.
			matTubeFX.DOKill (false);
			matTubeFX.SetColor ("_TintColor", col);
			matTubeFX.DOFade (0, "_TintColor", _fadeDuration).SetEase (Ease.OutCubic).OnComplete (() => {
			});
		}
		public void DO_TextPerfectFX () {

			Color clerarWhite = Color.white;
			Color opacZero = new Color (1f, 1f, 1f, 0f);
			spPerfect.sprite = spritePerfect1;
			// While InPerfect is true, the second sprite is used and the label grows from 0.06 to
			// 0.08 instead of from 0.04 to 0.065.
			if (Game_Controller.instance.InPerfect ()) {
				spPerfect.sprite = spritePerfect2;
			}
			if (Game_Controller.instance.InPerfect ()) {
				spPerfect.transform.localScale = Vector3.one * 0.06f;
			} else {
				spPerfect.transform.localScale = Vector3.one * 0.04f;

			}
			spPerfect.transform.position = new Vector3 (0, 0, -0.45f);
			spPerfect.transform.DOLocalMoveY (-0.2f, 0.7f).SetEase (Ease.OutQuint);

			if (Game_Controller.instance.InPerfect ()) {
				spPerfect.transform.DOScale (0.08f, 0.7f).SetEase (Ease.OutQuint);
			} else {
				spPerfect.transform.DOScale (0.065f, 0.7f).SetEase (Ease.OutQuint);
			}

			spPerfect.color = clerarWhite;
			// Tweening white to white holds the label for 0.3 s; the nested tween then fades it
			// out over 0.3 s.
			spPerfect.DOColor (clerarWhite, 0.3f).SetEase (Ease.OutQuad).OnComplete (() => {
				spPerfect.DOColor (opacZero, 0.3f).SetEase (Ease.OutQuad);
			});
		}
		public void DO_ScoreDoubleFX () {
			for (int i = 0; i < srend_2X_Array.Length; i++) {
				// A disabled renderer marks a free slot; it stays enabled until the final fade in
				// the callback below ends.
				if (!srend_2X_Array [i].enabled) {
					srend_2X_Array [i].enabled = true;
					Color clerarWhite = Color.white;
					Color _colorStart = clerarWhite;
					_colorStart.a = 0;
					srend_2X_Array [i].color = _colorStart;
					srend_2X_Array [i].transform.localPosition = new Vector3 (0.3f, 0.6f, 0f);
					srend_2X_Array [i].transform.localScale = Vector3.one * 0.045f;
					srend_2X_Array [i].transform.localEulerAngles = new Vector3 (0, 0, 180f);
					srend_2X_Array [i].transform.DOScale (0.06f, 0.2f).SetEase (Ease.InQuart);
					// The int overload of Random.Range gives a tilt from -20 to 19 degrees.
					srend_2X_Array [i].transform.DOLocalRotate (new Vector3 (0, 0, UnityEngine.Random.Range (-20, 20)), 0.2f).SetEase (Ease.InQuart);
					srend_2X_Array [i].DOColor (clerarWhite, 0.2f).SetEase (Ease.InQuart).OnComplete (() => {
						// The move and the fade both wait 0.2 s after the fade-in, then run
						// together.
						srend_2X_Array [i].transform.DOLocalMove (new Vector3 (0f, 0.7f, 0f), 0.3f).SetEase (Ease.OutQuad).SetDelay (0.2f);
						srend_2X_Array [i].DOColor (_colorStart, 0.15f).SetEase (Ease.OutQuad).SetDelay (0.2f).OnComplete (() => {
							srend_2X_Array [i].enabled = false;
						});
					});
					break;
				}
			}
		}

		public void DO_CoinUI () {
			// Only the height comes from the UI coin position, raised by 0.03; the particle keeps
			// its own X and Z.
			Vector3 p = UI_Controller.instance.GetCoinWorldPos ();
			p.x = particleCoinUI.transform.position.x;
			p.z = particleCoinUI.transform.position.z;
			p.y += 0.03f;
			particleCoinUI.transform.position = p;
			particleCoinUI.Play ();
		}
		public void DO_TileBlow (FloorType _foorType, bool _perfect = false) {

			// The enum value indexes the prefab array, so goPrefTileBlower_s must be ordered to
			// match FloorType.
			GameObject goBlower = Instantiate (goPrefTileBlower_s [(int)_foorType]);
			goBlower.transform.position = Vector3.zero;
			TileBlower tb = goBlower.GetComponent <TileBlower> ();
			tb.Blow ();
			tb.ScaleDown ();

			if (_perfect) {
				tb.RandomizeColors ();
			}

			// Each new blow calls Blow again on every earlier blower that is still active.
			for (int i=0;i<tileList.Count;i++) {
				if (tileList [i].gameObject.activeSelf) {
					tileList [i].Blow ();
				}
			}
			tileList.Add (tb);
			// Parks the blower: it is moved under trFXTrashContainer and deactivated, so CleanUP
			// can destroy it later.
			Run.After (3f, () => {
				goBlower.transform.parent = trFXTrashContainer;
				goBlower.SetActive (false);
			});

		}

		public void Stop_FinishFX () {
			particleFinish.Stop ();
			rendTubeFX.enabled = false;
			rendTubeFX.transform.DOKill (false);
			// Reading rendTubeFX.material returns the instance created in Start, so this kills the
			// same tweens that matTubeFX runs.
			rendTubeFX.material.DOKill (false);
		}

		public void CleanUP () {
			// Only blowers already moved under the trash container are destroyed; Destroy is
			// deferred to the end of the frame, so the children loop is not disturbed.
			tileList.Clear ();
			foreach (Transform child in trFXTrashContainer) {
				GameObject.Destroy (child.gameObject);
			}
		}

	}
}
