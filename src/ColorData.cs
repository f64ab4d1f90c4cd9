/*
 * Holds one colour theme as plain serialized values with no behaviour of its own. Two nested
 * record types group the settings of a toon-shaded material and of a specular material, and the
 * fields below group those records and single colours by the part of the scene they colour.
 */
using System;
using UnityEngine;

/// <summary>
/// One colour theme. Color_Controller pushes it onto the shared materials, render settings and UI;
/// the blur background is chosen by the asset name.
/// </summary>
public class ColorData : ScriptableObject
{
    /// <summary>
    /// Colours and options for one toon material: main, highlight and shadow colours, plus a ramp
    /// switch with its threshold and smoothing, and a rim switch with its colour and min and max
    /// values.
    /// </summary>
    [Serializable]
    public class ToonColor
    {
        public Color colorMain;
        public Color colorHighlight;
        public Color colorShadow;
        public bool ramp;
        public float thresholdRamp;
        public float smoothingRamp;
        public bool rim;
        public Color colorRim;
        public float minRim;
        public float maxRim;
    }

    /// <summary>
    /// Colours and shininess for one specular material.
    /// </summary>
    [Serializable]
    public class SpecularColor
    {
        public Color colorMain;
        public Color colorSpecular;
        public Color colorEmissive;
        public float Shininess;
    }

    /// <summary>
    /// Each record is created inline, so a newly made theme asset never holds a null ToonColor or
    /// SpecularColor.
    /// </summary>
    [Header("_Floors_")]
    public ToonColor colorFloor = new ToonColor();
    public ToonColor colorFloorChest = new ToonColor();
    public SpecularColor colorTile = new SpecularColor();
    public ToonColor colorTileActive = new ToonColor();
    public ToonColor colorTileInactive = new ToonColor();
    public Color colorPerfectPoint;

    [Header("_Obstacles_")]
    public ToonColor colorsSpike = new ToonColor();
    public ToonColor colorsOrb = new ToonColor();
    public ToonColor colorsButton = new ToonColor();

    [Header("_Scene_")]
    public Color colorFog;
    public Color colorSky;
    public Color colorEquator;
    public Color colorGround;
    public Color colorForeground;
    public Color colorBackMain;
    public Color colorBackHighlight;
    public Color colorBackShadow;
    public Color colorBackParticle;

    [Header("_FX & UI_")]
    public Color colorFXTube;
    public Color colorText3D;
    public Color colorTextUI;
    public Color colorProgress;
    public Color colorProgressBack;
}
