/*
 * Keeps a list of colour themes and applies the chosen one to the scene. The chosen theme is only
 * an index stored in PlayerPrefs under "Colors.currentIndex", so the setters just write that key
 * and nothing changes on screen until Update_Colors runs. Update_Colors reads the index back
 * through Get_ActiveData and raises OnColorUpdate for other listeners. It then pushes the theme's
 * colours and shader values onto shared materials, UI images and texts, the main camera and the
 * global render settings. Awake publishes the static instance and seeds the key with 0, so reads
 * made before any setter return the first theme.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine.UI;

namespace DeepJump
{
	public class Color_Controller : MonoBehaviour {

		// Reference It
		public static Color_Controller instance;
	
		// Our Public Vars
		[SerializeField] ColorData[] colors;

		[Space (10)]
		[Header ("_Refs_")]
		[SerializeField] Material matBack;
		[SerializeField] Material matFloor;
		[SerializeField] Material matFloorChest;
		[SerializeField] Material matTile;
		[SerializeField] Material matTileActive;
		[SerializeField] Material matTileInactive;
		[SerializeField] Material matPerfectPoint;
		[SerializeField] Material matSpike;
		[SerializeField] Material matOrb;
		[SerializeField] Material matWall;
		[SerializeField] Material matButton;
		[SerializeField] Material matPerfectTube;
		[SerializeField] Material[] matRandomColors;
		
		[SerializeField] SpriteRenderer srendForeGround;
		[SerializeField] SpriteRenderer srendBlurBack;
		/// <summary>
		/// Only the RGB of these texts is replaced by Update_Colors; each text keeps its own alpha.
		/// </summary>
		[SerializeField] UnityEngine.UI.Text[] textsUI;
		[SerializeField] UnityEngine.UI.Image imgProgress;
		[SerializeField] UnityEngine.UI.Image imgProgressBack;


		/// <summary>
		/// Raised by Update_Colors with the theme about to be applied, before any material or
		/// render setting is changed.
		/// </summary>
		public delegate void ColorDel (ColorData data);
		public event ColorDel OnColorUpdate;


		// Awake is called when the script instance is being loaded.
		void Awake () {
			// Other controllers, such as Effect_Controller, reach the active theme through this
			// static reference.
			instance = this;
			// Seeding the key here lets Get_ActiveData and Set_RandomIndex read it safely on first
			// launch.
			if (!PlayerPrefs.HasKey ("Colors.currentIndex")) {
				PlayerPrefs.SetInt ("Colors.currentIndex", 0);
			}
		}
		/// <summary>
		/// The index is stored unchecked; the caller must pass one within colors, because
		/// Get_ActiveData indexes the array directly with it.
		/// </summary>
		public void Set_ActiveData (int _index) {
			PlayerPrefs.SetInt ("Colors.currentIndex", _index);
		}
		/// <summary>
		/// Looks cd up in colors with ==; if no entry matches, indx stays 0 and the first theme is
		/// stored.
		/// </summary>
		public void Set_ActiveData (ColorData cd) {
			int indx = 0;
			for (int i = 0; i < colors.Length; i++) {
				if (colors [i] == cd) {
					indx = i;
					break;
				}
			}
		
			PlayerPrefs.SetInt ("Colors.currentIndex", indx);
		}
		/// <summary>
		/// Picks a theme different from the current one. For example, with 4 themes and current
		/// index 2, the candidates are {0, 1, 3}, and Range(0, 3) picks a position from 0 to 2, so
		/// the result is 0, 1 or 3.
		/// </summary>
		public void Set_RandomIndex () {
			List<int> tempList = new List<int> ();
			for (int i = 0; i < colors.Length; i++) {
				tempList.Add (i);
			}
			// remove current color
			int currentIndex = PlayerPrefs.GetInt ("Colors.currentIndex");
			// Remove takes out the value, not the position; if the stored index is not in the
			// list, nothing is removed.
			tempList.Remove (currentIndex);

			// The int overload of Random.Range excludes the maximum, so the position is always
			// below tempList.Count.
			int randomIndex = tempList [UnityEngine.Random.Range (0, tempList.Count)];
			PlayerPrefs.SetInt ("Colors.currentIndex", randomIndex);
		}
		/// <summary>
		/// The returned material is shared, so any renderer using it shows the next Update_Colors
		/// result.
		/// </summary>
		public Material Get_MatFLoorChest () {
			return matFloorChest;
		}
		/// <summary>
		/// Reads PlayerPrefs on every call, so the result follows the most recent setter even
		/// before Update_Colors runs.
		/// </summary>
		public ColorData Get_ActiveData () {
			int indx = PlayerPrefs.GetInt ("Colors.currentIndex");
			return colors [indx];
		}
		public void Update_Colors () {
			ColorData nextData = Get_ActiveData ();
			if (OnColorUpdate != null) {
				OnColorUpdate (nextData);
			}

			// Enable/Disable Blur Background
			srendBlurBack.enabled = false;
			// The blur sprite is reset above and turned on only for themes with one of these three
			// exact names.
			if (nextData.name == "Color new1" || nextData.name == "Color new2" || nextData.name == "Color new3") {
				srendBlurBack.enabled = true;
			}

			// Progress colors
			imgProgress.color = nextData.colorProgress;
			imgProgressBack.color = nextData.colorProgressBack;

			// UI TextsColor
			for (int i = 0; i < textsUI.Length; i++) {
				// For example, a text faded to alpha 0.5 takes the theme's RGB and stays at 0.5.
				textsUI [i].color = new Color (nextData.colorTextUI.r, nextData.colorTextUI.g, nextData.colorTextUI.b, textsUI [i].color.a);
			}
				
			//_______________Mats
			// Floor
			matFloor.SetColor ("_Color", nextData.colorFloor.colorMain);
			matFloor.SetColor ("_HColor", nextData.colorFloor.colorHighlight);
			matFloor.SetColor ("_SColor", nextData.colorFloor.colorShadow);
			matFloor.SetFloat ("_RampThreshold", nextData.colorFloor.thresholdRamp);
			matFloor.SetFloat ("_RampSmooth", nextData.colorFloor.smoothingRamp);
			matFloor.SetColor ("_RimColor", nextData.colorFloor.colorRim);
			matFloor.SetFloat ("_RimMin", nextData.colorFloor.minRim);
			matFloor.SetFloat ("_RimMax", nextData.colorFloor.maxRim);

			// Floor Chest
			matFloorChest.SetColor ("_Color", nextData.colorFloorChest.colorMain);
			matFloorChest.SetColor ("_HColor", nextData.colorFloorChest.colorHighlight);
			matFloorChest.SetColor ("_SColor", nextData.colorFloorChest.colorShadow);
			// When the ramp or rim flag is off, these material properties keep whatever values an
			// earlier theme left on them.
			if (nextData.colorFloorChest.ramp) {
				matFloorChest.SetFloat ("_RampThreshold", nextData.colorFloorChest.thresholdRamp);
				matFloorChest.SetFloat ("_RampSmooth", nextData.colorFloorChest.smoothingRamp);
			}
			if (nextData.colorFloorChest.rim) {
				matFloorChest.SetColor ("_RimColor", nextData.colorFloorChest.colorRim);
				matFloorChest.SetFloat ("_RimMin", nextData.colorFloorChest.minRim);
				matFloorChest.SetFloat ("_RimMax", nextData.colorFloorChest.maxRim);
			}

			// Tile
			matTile.SetColor ("_Color", nextData.colorTile.colorMain);
			matTile.SetColor ("_SpecColor", nextData.colorTile.colorSpecular);
			matTile.SetColor ("_Emission", nextData.colorTile.colorEmissive);
			matTile.SetFloat ("_Shininess", nextData.colorTile.Shininess);
			// The tube's emission and the perfect-point material both take colorPerfectPoint.
			matPerfectTube.SetColor ("_EmisColor", nextData.colorPerfectPoint);

			// Tile Active
			matTileActive.SetColor ("_Color", nextData.colorTileActive.colorMain);
			matTileActive.SetColor ("_HColor", nextData.colorTileActive.colorHighlight);
			matTileActive.SetColor ("_SColor", nextData.colorTileActive.colorShadow);
			// Tile Inactive
			matTileInactive.SetColor ("_Color", nextData.colorTileInactive.colorMain);
			matTileInactive.SetColor ("_HColor", nextData.colorTileInactive.colorHighlight);
			matTileInactive.SetColor ("_SColor", nextData.colorTileInactive.colorShadow);

			// Perfect Point
			matPerfectPoint.SetColor ("_Emission", nextData.colorPerfectPoint);

			// Spike
			matSpike.SetColor ("_Color", nextData.colorsSpike.colorMain);
			matSpike.SetColor ("_HColor", nextData.colorsSpike.colorHighlight);
			matSpike.SetColor ("_SColor", nextData.colorsSpike.colorShadow);
			if (nextData.colorsSpike.ramp) {
				matSpike.SetFloat ("_RampThreshold", nextData.colorsSpike.thresholdRamp);
				matSpike.SetFloat ("_RampSmooth", nextData.colorsSpike.smoothingRamp);
			}
			if (nextData.colorsSpike.rim) {
				matSpike.SetColor ("_RimColor", nextData.colorsSpike.colorRim);
				matSpike.SetFloat ("_RimMin", nextData.colorsSpike.minRim);
				matSpike.SetFloat ("_RimMax", nextData.colorsSpike.maxRim);
			}
			
			// Orb
			matOrb.SetColor ("_Color", nextData.colorsOrb.colorMain);
			matOrb.SetColor ("_HColor", nextData.colorsOrb.colorHighlight);
			matOrb.SetColor ("_SColor", nextData.colorsOrb.colorShadow);
			if (nextData.colorsOrb.ramp) {
				matOrb.SetFloat ("_RampThreshold", nextData.colorsOrb.thresholdRamp);
				matOrb.SetFloat ("_RampSmooth", nextData.colorsOrb.smoothingRamp);
			}
			if (nextData.colorsOrb.rim) {
				matOrb.SetColor ("_RimColor", nextData.colorsOrb.colorRim);
				matOrb.SetFloat ("_RimMin", nextData.colorsOrb.minRim);
				matOrb.SetFloat ("_RimMax", nextData.colorsOrb.maxRim);
			}
	
			// Button
			matButton.SetColor ("_Color", nextData.colorsButton.colorMain);
			matButton.SetColor ("_HColor", nextData.colorsButton.colorHighlight);
			matButton.SetColor ("_SColor", nextData.colorsButton.colorShadow);
			if (nextData.colorsButton.ramp) {
				matButton.SetFloat ("_RampThreshold", nextData.colorsButton.thresholdRamp);
				matButton.SetFloat ("_RampSmooth", nextData.colorsButton.smoothingRamp);
			}
			if (nextData.colorsButton.rim) {
				matButton.SetColor ("_RimColor", nextData.colorsButton.colorRim);
				matButton.SetFloat ("_RimMin", nextData.colorsButton.minRim);
				matButton.SetFloat ("_RimMax", nextData.colorsButton.maxRim);
			}


			// ----CAM
			Camera.main.backgroundColor = nextData.colorFog;
			// The camera clears to the fog colour, so distant geometry fades into the background.
			RenderSettings.fogColor = nextData.colorFog;
			RenderSettings.ambientSkyColor = nextData.colorSky;
			RenderSettings.ambientEquatorColor = nextData.colorEquator;
			RenderSettings.ambientGroundColor = nextData.colorGround;
			
			srendForeGround.color = nextData.colorForeground;
			matBack.SetColor ("_Color", nextData.colorBackMain);
			matBack.SetColor ("_HColor", nextData.colorBackHighlight);
			matBack.SetColor ("_SColor", nextData.colorBackShadow);

		}



	}
}
