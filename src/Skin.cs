using System;
using UnityEngine;

public delegate void SkinDel(Skin skin);

/// <summary>
/// One ball skin: its prefab, shop icon, effect colours and colour theme. The unlock state is kept
/// in PlayerPrefs under the skin's ID, 0 meaning locked.
/// </summary>
[Serializable]
public class Skin
{
    public string ID = "";
    public GameObject pref_Ball;
    public Sprite spriteUI;
    public Vector2 imageSize;

    [Space(10)]
    public Color colorFXAura;
    public Color colorFXSplash;
    public Color colorFXSplash2;
    public ColorData colorData;

    public bool Is_Locked()
    {
        return PlayerPrefs.GetInt(ID) == 0;
    }

    public void Unlock()
    {
        PlayerPrefs.SetInt(ID, 1);
    }
}
