/*
 * Tests drive the game through Play: Fresh starts a first launch, Do runs command strings (wait,
 * click, key, mouse, down, up, show), Restart relaunches, and Shown and Find inspect the scene.
 * The text a "show" command returns holds entries of the form object path, colon, caption, and the
 * asserts search it for substrings. Saved state is read through UserPrefs between steps. A Restart
 * followed by "wait 1" checks what survives a relaunch. Small helpers turn the car's colour, the
 * wheel previews and the camera's heading into strings or numbers that can be compared.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The loading screen, the menu and its shops, and the start of a run, played through the
/// example's commands.</summary>
public class MenuTests
{
    // A first start on an English machine, on to the menu.
    static void Menu()
    {
        Play.Fresh();
        // One second is enough for the loading screen to go, as the first test checks; after 0.02
        // s it is still shown.
        Play.Do("wait 1");
    }

    /// <summary>
    /// Evaluated on each use, so every access searches the scene again rather than keeping an
    /// object found before a Restart.
    /// </summary>
    static UserPrefs Prefs => Play.Find<UserPrefs>();

    static void GiveMoney(int amount)
    {
        // The money goes straight into the saved data without a purchase; UpdateMoney follows so
        // that the menu can show the new total, as the later Money checks expect.
        Prefs.Money = Prefs.Money + amount;
        Play.Find<menuNavigations>().UpdateMoney();
    }

    static void AssertAll(string screen, params string[] texts)
    {
        // Each text must appear somewhere in the screen as a substring, in any order; an empty
        // list always passes.
        foreach (string t in texts) Assert.Contains(t, screen);
    }

    // The body colour of the car model, and the colour of the shop's body colour i.
    static string Body()
    {
        // Reading materials makes instances named with " (Instance)", so the match is on that
        // name; when no such material is found, "none" is returned and the comparison with Paint
        // fails.
        foreach (MeshRenderer r in Play.Find<carLoader>().GetComponentsInChildren<MeshRenderer>())
            foreach (Material m in r.materials)
                if (m.name == "color (Instance)") return m.GetColor("_bodyColor").ToString();
        return "none";
    }

    /// <summary>
    /// Reads the shop material's main colour through color; it is compared as text with the car's
    /// _bodyColor, and Color.ToString gives three decimals, so equal strings mean equal to 0.001.
    /// </summary>
    static string Paint(int i) => ((Material)Resources.Load("carPrefabs/Colors/Color" + i, typeof(Material))).color.ToString();

    // Heading of a vector in the x-z plane, in degrees.
    static double Angle(Vector3 v) => System.Math.Atan2(v.z, v.x) * 180 / System.Math.PI;

    [Fact]
    public void LoadingScreenShowsNameVersionAndTipThenMenuShowsScoreAndMoney()
    {
        Play.Fresh();
        // At 0.02 s the loading canvas is still up; only the "Tip: " prefix is checked, not the
        // tip's text.
        string screen = Play.Do("wait 0.02", "show");
        AssertAll(screen, "LoadingCanvas/Version: Endless Road Racer 1.0", "LoadingCanvas/Tip: Tip: ");

        // A further second removes the loading canvas and shows the menu with a score and money of
        // 0.
        screen = Play.Do("wait 1", "show");
        Assert.DoesNotContain("LoadingCanvas", screen);
        AssertAll(screen, "PreGameCanvas/Score: Score: 0m", "PreGameCanvas/Money: 0");
    }

    [Fact]
    public void LanguageToggleRelabelsMenuPromptAndGamePanelsAndIsKept()
    {
        Menu();
        // The English caption is checked first, so the change after the next click is known to
        // come from Language.
        Assert.Contains("Score: Score: 0m", Play.Do("click buttonConfig", "show"));
        string screen = Play.Do("click Language", "show");
        Assert.Contains("PreGameCanvas/Score: Очки: 0m", screen);
        Assert.True(Play.Shown("Language/RU"));
        // carNext moves to a car that a first start does not own, so the buy panel appears, here
        // with the Russian caption.
        Assert.Contains("PanelCarBuy/Button/Text: Купить", Play.Do("click carNext", "show"));
        screen = Play.Do("click carPrev", "click buttonShopEngine", "show");
        AssertAll(screen, "upgrade0/title: Шины", "upgrade1/title: Двигатель", "upgrade2/title: Тормоза", "upgrade0/TextLevel: Уровень 1/16");
        // buttonShopEngine is clicked again to leave the upgrade shop before the settings and the
        // reset prompt are opened.
        screen = Play.Do("click buttonShopEngine", "click buttonConfig", "click Reset", "show");
        AssertAll(screen, "PromptText: Сбросить весь прогресс?", "Yes/Text: Да", "No/Text: Нет");

        // No closes the prompt; Play then asks for controls, as none have been chosen on a first
        // run.
        screen = Play.Do("click No", "click Play", "wait 0.1", "show");
        AssertAll(screen, "PanelControls/Title: Выберите управление", "TiltGas/Text: Наклон экрана + Кнопка газа");
        Assert.Contains("TextPause: Пауза", Play.Do("click TiltGas", "click Pause", "show"));
        AssertAll(Play.Do("click Settings", "show"), "PanelSettings/Title: Настройки", "rowMusic/label: Музыка", "Back/Text: Назад");

        // The Russian choice survives the relaunch, and one more toggle returns to English, so the
        // toggle flips between the two.
        Play.Restart();
        Assert.Contains("PreGameCanvas/Score: Очки: 0m", Play.Do("wait 1", "show"));
        screen = Play.Do("click buttonConfig", "click Language", "show");
        Assert.Contains("PreGameCanvas/Score: Score: 0m", screen);
        Assert.True(Play.Shown("Language/EN"));
    }

    [Fact]
    public void MenuCameraTurnsByItselfAndWithADragAndEscapeClosesPromptOrPanel()
    {
        Menu();
        Transform cam = Camera.main.transform;
        double a0 = Angle(cam.position);
        Play.Do("wait 1");
        double a1 = Angle(cam.position), f1 = Angle(cam.forward);
        Assert.InRange(a1 - a0, 4.5, 5.5); // 5 degrees a second on its own

        // a drag 100 px to the right turns the other way, 10 degrees in a frame
        Play.Do("mouse 500 300", "down DragArea", "mouse 600 300", "wait 0.02");
        double a2 = Angle(cam.position);
        // Position and facing turn by the same amount, so the drag moves the camera around the
        // centre while it keeps looking the same way relative to it.
        Assert.InRange(a2 - a1, -10.5, -9.5);
        Assert.InRange(Angle(cam.forward) - f1, -10.5, -9.5);
        Play.Do("up DragArea", "wait 1");
        Assert.InRange(Angle(cam.position) - a2, -5.5, -4.5); // keeps the drag's direction

        Assert.Contains("PromptText", Play.Do("click buttonConfig", "click Reset", "show"));
        // Escape first closes the reset prompt; with the upgrade panel open, it closes that panel
        // and brings back Play, which is hidden while the panel shows.
        Assert.DoesNotContain("PromptText", Play.Do("key Escape", "show"));
        Assert.Contains("PanelUpgrades", Play.Do("click buttonShopEngine", "show"));
        Assert.False(Play.Shown("Play"));
        Assert.DoesNotContain("PanelUpgrades", Play.Do("key Escape", "show"));
        Assert.True(Play.Shown("Play"));
    }

    [Fact]
    public void MusicAndSoundsTogglesAreSavedAndTheirSwitchesFollow()
    {
        Menu();
        AudioSource music = GameObject.Find("MenuMusic").GetComponent<AudioSource>();
        Play.Do("click buttonConfig");
        Assert.True(Play.Shown("Music/on") && Play.Shown("Sounds/on") && music.isPlaying);

        Play.Do("click Music", "click Sounds");
        // isMusicMuted takes an index: 0 follows the Music switch and 1 the Sounds switch, as the
        // clicks here show.
        Assert.True(UserPrefs.isMusicMuted(0));
        Assert.True(UserPrefs.isMusicMuted(1));
        Assert.True(Play.Shown("Music/off") && !Play.Shown("Music/on") && Play.Shown("Sounds/off") && !Play.Shown("Sounds/on"));
        Assert.False(music.isPlaying);

        Play.Do("click Music");
        Assert.False(UserPrefs.isMusicMuted(0));
        Assert.True(Play.Shown("Music/on") && !Play.Shown("Music/off") && music.isPlaying);

        // After the relaunch each switch follows its own saved value: music on, sounds still off.
        Play.Restart();
        Play.Do("wait 1", "click buttonConfig");
        Assert.True(Play.Shown("Music/on") && Play.Shown("Sounds/off") && !Play.Shown("Sounds/on"));
    }

    [Fact]
    public void CarArrowsShowPricesAndACarIsBoughtOnlyWithEnoughMoney()
    {
        Menu();
        // carPrev from the starting car goes round to car 3, priced 110000; two carNext clicks
        // pass the owned starting car, which shows no buy panel and keeps Play, and land on car 1
        // at 50000.
        Assert.Contains("PanelCarBuy/Money: 110000", Play.Do("click carPrev", "show"));
        Assert.Equal(3, UserPrefs.Car);
        Assert.DoesNotContain("PanelCarBuy", Play.Do("click carNext", "show"));
        Assert.True(Play.Shown("Play"));
        Assert.Contains("PanelCarBuy/Money: 50000", Play.Do("click carNext", "show"));
        Assert.Equal(1, UserPrefs.Car);
        Assert.False(Play.Shown("Play"));

        // With no money the buy button is not interactable, and Button.OnPointerClick then does
        // nothing, so the money stays 0 and car 1 stays unbought.
        Assert.False(GameObject.Find("PanelCarBuy/Button").GetComponent<Button>().interactable);
        string screen = Play.Do("click PanelCarBuy/Button", "show");
        AssertAll(screen, "PreGameCanvas/Money: 0", "PanelCarBuy/Money: 50000");
        Assert.Equal(0, Prefs.CarBoughtGet(1));

        GiveMoney(60000);
        // The panel is left and reopened so that its button is set up again with the new money.
        Play.Do("click carNext", "click carPrev");
        Assert.True(GameObject.Find("PanelCarBuy/Button").GetComponent<Button>().interactable);
        screen = Play.Do("click PanelCarBuy/Button", "show");
        // 60000 less the 50000 price leaves 10000, and the buy panel closes once car 1 is owned.
        Assert.Contains("PreGameCanvas/Money: 10000", screen);
        Assert.DoesNotContain("PanelCarBuy", screen);
        Assert.Contains("GameCanvas", Play.Do("click Play", "wait 0.1", "show"));
        Assert.Equal(1, UserPrefs.Car);
    }

    [Fact]
    public void ColourShopPreviewsBuysPerCarAndRevertsOnClose()
    {
        Menu();
        GiveMoney(10000);
        Assert.Equal(Paint(0), Body());
        // A preview paints the body at once but costs nothing: the money stays 10000.
        string screen = Play.Do("click buttonShopColor", "click color2", "show");
        Assert.Equal(Paint(2), Body());
        AssertAll(screen, "colorBuy2/Text: Buy", "PreGameCanvas/Money: 10000");
        Play.Do("click buttonShopColor"); // closed without buying
        Assert.Equal(Paint(0), Body());
        Assert.Equal(0, Prefs.CarColor);

        // Buying colour 3 costs 1000 (10000 to 9000) and is kept after the shop closes.
        screen = Play.Do("click buttonShopColor", "click color3", "click colorBuy3", "click buttonShopColor", "show");
        Assert.Contains("PreGameCanvas/Money: 9000", screen);
        Assert.Equal(3, Prefs.CarColor);
        Assert.Equal(Paint(3), Body());

        Play.Do("click carNext"); // the next car keeps its own colour
        // Car 1 is expected to show colour 5, not the 3 bought for the starting car.
        Assert.Equal(Paint(5), Body());
        Play.Do("click carPrev");
        Assert.Equal(Paint(3), Body());
        // The bought colour survives a relaunch.
        Play.Restart();
        Play.Do("wait 1");
        Assert.Equal(Paint(3), Body());
    }

    [Fact]
    public void WheelShopSelectsBuysAndInstallsWithMatchingButtonCaptions()
    {
        Menu();
        GiveMoney(5000);
        string screen = Play.Do("click buttonShopParts", "show");
        AssertAll(screen, "wheelSelect0/Text: Installed", "wheelSelect1/Text: Select", "wheelSelect2/Text: Select");

        // The first click only previews: the chosen wheel's caption becomes Buy and the installed
        // one's becomes Install.
        screen = Play.Do("click wheelSelect1", "show"); // preview
        AssertAll(screen, "wheelSelect1/Text: Buy", "wheelSelect0/Text: Install", "PreGameCanvas/Money: 5000");
        // The second click buys it for 2100 (5000 to 2900) and installs it.
        screen = Play.Do("click wheelSelect1", "show"); // buy
        AssertAll(screen, "wheelSelect1/Text: Installed", "wheelSelect0/Text: Install", "PreGameCanvas/Money: 2900");
        // Switching between owned wheels costs nothing.
        screen = Play.Do("click wheelSelect0", "show"); // install an owned one
        AssertAll(screen, "wheelSelect0/Text: Installed", "wheelSelect1/Text: Install", "PreGameCanvas/Money: 2900");
        screen = Play.Do("click wheelSelect1", "show");
        AssertAll(screen, "wheelSelect1/Text: Installed", "wheelSelect0/Text: Install", "PreGameCanvas/Money: 2900");

        Play.Do("click wheelNext"); // one model under each button, its own wheel
        // Previews joins the model names under a button, so two models under one button would give
        // one joined string and fail the match.
        Assert.Equal(new[] { "wheel4", "wheel5", "wheel6" }, new[] { Previews(0), Previews(1), Previews(2) });

        Play.Restart();
        AssertAll(Play.Do("wait 1", "click buttonShopParts", "show"), "wheelSelect1/Text: Installed", "wheelSelect0/Text: Install");
        // 2900 plus 55000, less the 50000 for car 1, leaves 7900; the first click closes the parts
        // shop opened above, and on the new car the shop shows wheel 0 installed and wheel 1 not
        // owned, so wheels are kept per car.
        GiveMoney(55000); // another car opens the shop on its own wheel
        screen = Play.Do("click buttonShopParts", "click carNext", "click PanelCarBuy/Button", "click buttonShopParts", "show");
        AssertAll(screen, "wheelSelect0/Text: Installed", "wheelSelect1/Text: Select", "PreGameCanvas/Money: 7900");
    }

    // The wheel models that the wheel shop's button i shows.
    static string Previews(int i)
    {
        // Children named 3dItem are joined in order; a button with none gives the empty string.
        string models = "";
        Transform button = GameObject.Find("wheelItem" + i).transform;
        for (int c = 0; c < button.childCount; c++)
            if (button.GetChild(c).name == "3dItem") models += button.GetChild(c).GetComponent<MeshFilter>().mesh.name;
        return models;
    }

    [Fact]
    public void UpgradeShopBuysALevelShowsTheNextPriceAndTunesTheCar()
    {
        Menu();
        GiveMoney(2000);
        carMovement car = Play.Find<carMovement>();
        string screen = Play.Do("click buttonShopEngine", "show");
        // At level 1 the engine upgrade costs 1500 and the car's enginePower is 7000.
        AssertAll(screen, "upgrade1/TextCost: 1500", "upgrade1/TextLevel: Level 1/14", "upgrade0/TextLevel: Level 1/16");
        Assert.Equal(7000f, car.enginePower);

        // Buying one level takes 1500 (2000 to 500), raises the next price to 2300 and the power
        // by 1000, leaves the tyres at level 1, and disables the button since 500 is below 2300.
        screen = Play.Do("click upgrade1", "show");
        AssertAll(screen, "upgrade1/TextCost: 2300", "upgrade1/TextLevel: Level 2/14", "upgrade0/TextLevel: Level 1/16", "PreGameCanvas/Money: 500");
        Assert.Equal(8000f, car.enginePower);
        // speedLimit is compared to three decimal places.
        Assert.Equal(23.6f, car.speedLimit, 3);
        Assert.False(GameObject.Find("upgrade1").GetComponent<Button>().interactable);

        Play.Restart();
        Play.Do("wait 1");
        // Find is called again, so the power is read from the car after the relaunch.
        Assert.Equal(8000f, Play.Find<carMovement>().enginePower);
    }

    [Fact]
    public void ResetAsksFirstNoKeepsProgressYesWipesIt()
    {
        Menu();
        // The score is written straight into the saved data; UpdateCar is called before the prompt
        // opens, and the later "Score: 300m" check expects the menu to show it.
        Prefs.Score = 300;
        GiveMoney(5000);
        Play.Find<menuNavigations>().UpdateCar();
        string screen = Play.Do("click buttonConfig", "click Reset", "show");
        AssertAll(screen, "PromptText: Reset all progress?", "Yes/Text: Yes", "No/Text: No", "PreGameCanvas/Money: 5000");

        screen = Play.Do("click No", "show");
        Assert.DoesNotContain("PromptText", screen);
        AssertAll(screen, "PreGameCanvas/Score: Score: 300m", "PreGameCanvas/Money: 5000");

        // Reset is clicked again without buttonConfig, as the settings stay open after No; Yes
        // clears both score and money.
        screen = Play.Do("click Reset", "click Yes", "wait 0.1", "show");
        Assert.DoesNotContain("PromptText", screen);
        AssertAll(screen, "PreGameCanvas/Score: Score: 0m", "PreGameCanvas/Money: 0");
        Assert.Equal(0, Prefs.Money);
    }

    [Fact]
    public void FirstRunAsksForControlsAndTheChoiceSetsSteeringAndGas()
    {
        Menu();
        string screen = Play.Do("click Play", "wait 0.1", "show");
        AssertAll(screen, "PanelControls/Title: Choose your controls", "ButtonsAuto/Text: Buttons + Gas Auto");

        // ButtonsAuto sets both CarAxisControl and CarGasButton to 2, hides the gas button and
        // shows the left and right buttons; after 2 s the distance is no longer 0, so the car
        // drives with no gas pressed.
        screen = Play.Do("click ButtonsAuto", "wait 2", "show");
        Assert.DoesNotContain("PanelControls", screen);
        Assert.Equal(2, UserPrefs.CarAxisControl);
        Assert.Equal(2, UserPrefs.CarGasButton);
        Assert.True(Play.Shown("ControlButtons/left") && Play.Shown("ControlButtons/right"));
        Assert.False(Play.Shown("HUD/gas"));
        Assert.DoesNotContain("HUD/Distance: 0 m", screen); // the gas works by itself

        // Going back through Pause and Menu and pressing Play again skips the controls panel,
        // because the choice is kept.
        screen = Play.Do("click Pause", "click Menu", "wait 0.1", "click Play", "wait 0.1", "show");
        Assert.DoesNotContain("PanelControls", screen);
        Assert.True(Play.Shown("ControlButtons/left") && !Play.Shown("HUD/gas"));
    }
}
