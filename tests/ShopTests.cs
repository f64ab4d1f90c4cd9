/*
 * Covers buying and choosing skins and backgrounds, the settings toggles and the menu's outside
 * links. StartWithCoins resets the engine, writes the starting PlayerPrefs and builds the scene,
 * then runs 1.1 s before any click. A purchase lowers the coin text at once, but the saved coin
 * count changes only when a shop is left, so the tests check both. Lock, badge and child-name
 * checks go through small helpers that read PlayerPrefs or private fields with Scene.Get.
 */
using System.IO;
using DeepJump;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Skins shop, environment shop, settings, menu links.</summary>
public class ShopTests
{
    static void StartWithCoins(int coins)
    {
        Engine.Reset();
        // The coins, level and day are written before Scene.Build, so the build starts from them.
        PlayerPrefs.SetInt("gameplay.coin", coins);
        PlayerPrefs.SetInt("gameplay.level", 1);
        PlayerPrefs.SetInt("gameplay.Day", 8);
        Scene.Build();
        Engine.Run(1.1f);
    }

    /// <summary>
    /// An item counts as locked when its key reads 0, which is also what GetInt returns for a
    /// missing key.
    /// </summary>
    static bool Locked(string id) => PlayerPrefs.GetInt(id) == 0;

    /// <summary>
    /// Reads the private goNotify object of the shop cell that holds the named button.
    /// </summary>
    static bool Badge(string cell) => ((GameObject)Scene.Get(Scene.Buttons[cell].transform.parent.GetComponent<UIShopCell>(), "goNotify")).activeSelf;

    static string Only(Transform t, string child)
    {
        // The single-child check fails if a rebuild left an old copy behind.
        Assert.Equal(1, t.Find(child).childCount);
        return t.Find(child).GetChild(0).name;
    }

    static bool MenuBadge(string field) => ((GameObject)Scene.Get(UI_Controller.instance, field)).activeSelf;

    [Fact]
    public void SkinsShop_BuysAndEquipsAPricedSkin_SelectsAnUnlockedOne_BackSavesCoins()
    {
        StartWithCoins(100);
        Assert.Null(Host.Do("click btnSkins"));
        Assert.Equal("skins", Host.ScreenName());
        // With 100 coins, skin24 can be afforded and shows a badge.
        Assert.True(Badge("skin_skin24"));

        Assert.Null(Host.Do("click skin_skin24"));
        // skin24 costs 100: the text drops to 0, but the saved coins stay at 100 until Back is
        // clicked.
        Assert.Equal("0", Scene.TxtCoin.text);
        Assert.False(Locked("skin24"));
        Assert.Equal("skin24", PlayerPrefs.GetString("Skins.current"));
        Assert.Equal("Ball_skin24(Clone)", Scene.Player.transform.Find("Skins").GetChild(0).name);
        Assert.False(Badge("skin_skin24"));
        Assert.Equal(100, PlayerPrefs.GetInt("gameplay.coin"));

        // Choosing the already unlocked skin0 costs nothing and swaps the ball.
        Assert.Null(Host.Do("click skin_skin0"));
        Assert.Equal("skin0", PlayerPrefs.GetString("Skins.current"));
        Assert.Equal("Ball_skin0(Clone)", Scene.Player.transform.Find("Skins").GetChild(0).name);

        Assert.Null(Host.Do("click btnBackSkins"));
        Assert.Equal("menu", Host.ScreenName());
        Assert.Equal(0, PlayerPrefs.GetInt("gameplay.coin"));

        // Back within the menu's 0.3 s hide fade leaves the menu showing.
        Assert.Null(Host.Click("btnSkins"));
        Assert.Null(Host.Click("btnBackSkins"));
        Engine.Run(1f);
        Assert.Equal("menu", Host.ScreenName());
    }

    [Fact]
    public void EnviroShop_BuyingSelectsAndRebuildsTheBackground_BackSavesCoins()
    {
        // enviro1 costs 50, exactly the starting coins.
        StartWithCoins(50);
        Transform back = BackGround.instance.transform;
        Assert.Null(Host.Do("click btnEnviro"));
        Assert.Equal("enviros", Host.ScreenName());

        Assert.Null(Host.Do("click enviro_enviro1"));
        Assert.Equal("0", Scene.TxtCoin.text);
        Assert.False(Locked("enviro1"));
        Assert.Equal("enviro1", PlayerPrefs.GetString("Enviros.current"));
        // Buying rebuilds both background layers; choosing enviro0 afterwards replaces the dynamic
        // layer.
        Assert.Equal("EnviroStatic1(Clone)", Only(back, "content_static"));
        Assert.Equal("EnviroDynamic1(Clone)", Only(back, "content_dynamic"));

        Assert.Null(Host.Do("click enviro_enviro0"));
        Assert.Equal("EnviroDynamic0(Clone)", Only(back, "content_dynamic"));

        Assert.Null(Host.Do("click btnBackEnviro"));
        Assert.Equal("menu", Host.ScreenName());
        Assert.Equal(0, PlayerPrefs.GetInt("gameplay.coin"));
        Assert.Equal("enviro0", PlayerPrefs.GetString("Enviros.current"));
    }

    [Fact]
    public void Settings_PanelSlides_TogglesAreSavedAndRestoredAtTheNextLaunch()
    {
        string prefs = TestGame.TempPrefs();
        // Each line holds a type, a key and a value, separated by tabs.
        File.WriteAllText(prefs, "int\tgameplay.level\t1\nint\tgameplay.Day\t8\n");
        Host.Launch(prefs);
        Engine.Run(1.1f);
        Transform sound = Scene.Buttons["btnSound"].transform;
        // The closed x position is taken before opening, so the slide back can be compared with
        // it.
        float closed = sound.localPosition.x;

        Assert.Null(Host.Do("click btnSettings"));
        Assert.Equal(0f, sound.localPosition.x);
        Assert.NotEqual(0f, closed);
        // One click on each toggle mutes sound, music and vibration.
        foreach (string b in new[] { "btnSound", "btnMusic", "btnVibro" }) Assert.Null(Host.Do("click " + b));
        Assert.Null(Host.Do("click btnSettings"));
        Assert.Equal(closed, sound.localPosition.x);
        Assert.True(Audio_Manager.instance.Is_Muted() && Music_Controller.instance.Is_Muted() && Vibro_Controller.instance.Is_Muted());

        // Relaunching from the same file shows the toggles were saved: the sources are muted,
        // vibrate is off and the disabled sprites are shown.
        Host.Launch(prefs);
        Engine.Run(1.1f);
        UI_Controller ui = UI_Controller.instance;
        Assert.True(((AudioSource)Scene.Get(Audio_Manager.instance, "source")).mute);
        Assert.True(Music_Controller.instance.a_source.mute && Music_Controller.instance.b_source.mute);
        Assert.False((bool)Scene.Get(Vibro_Controller.instance, "vibrate"));
        Assert.Same(Scene.Get(ui, "spAudioDisabled"), ((Image)Scene.Get(ui, "imgAudio")).sprite);
        Assert.Same(Scene.Get(ui, "spVibroDisabled"), ((Image)Scene.Get(ui, "imgVibro")).sprite);

        // One click unmutes music and saves 1 under Settings.music.
        Assert.Null(Host.Do("click btnMusic"));
        Assert.False(Music_Controller.instance.a_source.mute);
        Assert.Equal(1, PlayerPrefs.GetInt("Settings.music"));
        File.Delete(prefs);
    }

    [Fact]
    public void MenuLinks_Leaderboard_Rate_Privacy_NoAds_Restore()
    {
        StartWithCoins(5);
        var calls = Monetization_System.instance.calls;
        Assert.Null(Host.Do("click btnLeader"));
        // Leaderboard logs a call; Rate logs nothing and opens no URL; the privacy link opens an
        // http URL ending in PrivacyPolicy.html.
        Assert.Equal("Show_LeaderBoard", calls[calls.Count - 1]);
        int count = calls.Count;
        Assert.Null(Host.Do("click btnRate"));
        Assert.Equal(count, calls.Count);
        Assert.Null(Application.lastURL);
        Assert.Null(Host.Do("click btnGDPR"));
        Assert.StartsWith("http", Application.lastURL);
        Assert.EndsWith("PrivacyPolicy.html", Application.lastURL);
        Assert.Null(Host.Do("click btnNoAds"));
        Assert.Equal("Purchase: not paid, nothing bought", calls[calls.Count - 1]);
        Assert.Null(Host.Do("click btnRestore"));
        Assert.Equal("Restore: nothing to restore", calls[calls.Count - 1]);
        // None of the links changes the coins or the screen.
        Assert.Equal("5", Scene.TxtCoin.text);
        Assert.Equal("menu", Host.ScreenName());
    }

    [Fact]
    public void Buying_WithExactlyThePriceWorks_OneCoinShortPlaysASoundAndBuysNothing()
    {
        StartWithCoins(149);
        Host.Do("click btnEnviro");
        // enviro2 costs 100, so 149 - 100 = 49; enviro1 at 50 is then one coin short and stays
        // locked.
        Assert.Null(Host.Do("click enviro_enviro2"));
        Assert.Equal("49", Scene.TxtCoin.text);
        Assert.False(Locked("enviro2"));
        Assert.Null(Host.Do("click enviro_enviro1"));
        Assert.True(Locked("enviro1"));
        Assert.Equal("enviro2", PlayerPrefs.GetString("Enviros.current"));
        Host.Do("click btnBackEnviro");

        // 49 + 50 = 99, one short of skin24's price of 100.
        Game_Controller.instance.AddCoin(50);
        Host.Do("click btnSkins");
        Assert.Null(Host.Click("skin_skin24"));
        // A failed buy enlarges the coin text's child past 1.5 within 0.1 s and plays sfx10.
        Engine.Run(0.1f);
        Assert.True(Scene.TxtCoin.transform.GetChild(0).localScale.x > 1.5f);
        Assert.True(Locked("skin24"));
        Assert.Equal("99", Scene.TxtCoin.text);
        Assert.Equal("sfx10", ((AudioSource)Scene.Get(Audio_Manager.instance, "source")).lastOneShot.name);
        Assert.Equal("skin0", PlayerPrefs.GetString("Skins.current"));

        // One more coin makes 100, and the purchase goes through.
        Game_Controller.instance.AddCoin(1);
        Assert.Null(Host.Do("click skin_skin24"));
        Assert.False(Locked("skin24"));
        Assert.Equal("0", Scene.TxtCoin.text);
    }

    [Fact]
    public void DailySkin_IsNotForSaleAndGetsNoBadge_EvenWhenPriced()
    {
        StartWithCoins(1000);
        // skin25 is given a price through Scene.Set; even with 1000 coins it shows no badge, and a
        // click on it buys nothing.
        Scene.Set(Scene.Buttons["skin_skin25"].transform.parent.GetComponent<UISkin>(), "price", 100);
        Host.Do("click btnSkins");
        Assert.False(Badge("skin_skin25"));
        Assert.Null(Host.Do("click skin_skin25"));
        Assert.True(Locked("skin25"));
        Assert.Equal("1000", Scene.TxtCoin.text);
        Assert.Equal("skin0", PlayerPrefs.GetString("Skins.current"));
    }

    [Fact]
    public void MenuBadges_ShowOnlyWhileALockedPricedItemIsAffordable()
    {
        StartWithCoins(49);
        // With 49 coins, neither menu badge shows.
        Assert.False(MenuBadge("goNotifySkins") || MenuBadge("goNotifyEnviros"));
        Game_Controller.instance.AddCoin(51);
        // The badges are checked after a trip into the skins shop and back; with 100 coins both
        // then show.
        Host.Do("click btnSkins");
        Host.Do("click btnBackSkins");
        Assert.True(MenuBadge("goNotifySkins") && MenuBadge("goNotifyEnviros"));

        Host.Do("click btnSkins");
        Host.Do("click skin_skin24");
        Host.Do("click btnBackSkins");
        // Buying skin24 spends all 100 coins, so the skins badge goes away.
        Assert.False(MenuBadge("goNotifySkins"));
    }

    [Fact]
    public void SelectingASkin_AppliesItsColourTheme()
    {
        StartWithCoins(0);
        // Unlocking skin3 straight in PlayerPrefs lets it be chosen with no coins.
        PlayerPrefs.SetInt("skin3", 1);
        Host.Do("click btnSkins");
        Assert.Null(Host.Do("click skin_skin3"));
        ColorData theme = Skin_Controller.instance.Get_Skin("skin3").colorData;
        // Choosing the skin makes its ColorData the active theme, sets the camera background to
        // its fog colour and enables the blur back.
        Assert.Same(theme, Color_Controller.instance.Get_ActiveData());
        Assert.Equal(theme.colorFog, Camera.main.backgroundColor);
        Assert.True(((SpriteRenderer)Scene.Get(Color_Controller.instance, "srendBlurBack")).enabled);
    }
}
