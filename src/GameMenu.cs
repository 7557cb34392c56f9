/*
 * Runs the in-game pause, game-over, settings and control-setup panels, and the reward-video offer
 * that doubles the earned coins. Start finds or creates the shared Keeper, which supplies
 * translations and ad access, and may then open the control panel. Pause, GameOver and
 * PanelSwitchActive share the onPause and isGameOver flags, and together they freeze or resume
 * time, audio and the hidden HUD elements. Update turns Escape into closing the open sub-panel or
 * toggling pause, and after game over it shows one of the multiply buttons. Setting toggles are
 * stored through UserPrefs, and ReloadSetting rewrites their translated labels.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GameMenu : MonoBehaviour
{
    /// <summary>
    /// Scene object named "Keeper"; when it is absent, Start creates it from Resources and gives it
    /// that name so later lookups by name find it.
    /// </summary>
    private GameObject keeperObj = null;
    private Keeper keeper = null;

    /// <summary>
    /// Indexed by position: 0 is the pause/game-over panel, 1 the settings panel (its labels
    /// refresh on open) and 2 the control-setup panel. Escape closes 1 and 2 before it pauses.
    /// </summary>
    public GameObject[] panels;
    public GameObject subImage;

    public Button buttonContinue;
    /// <summary>
    /// Two alternative offers after game over: index 1 is shown when a reward video is available
    /// and index 0 when it is not. SwitchMultiply keeps at most one of them active.
    /// </summary>
    public GameObject[] buttonMultiply;

    /// <summary>
    /// Value labels for settings 0 to 4, matching the ids of ChangeSetting and ReloadSetting.
    /// </summary>
    public Text[] settings;
    /// <summary>
    /// Four result rows of the pause panel (progress, overtakes, bonus, total). Each needs a child
    /// named "coins", which is looked up by scene path from the row's name.
    /// </summary>
    public Text[] calculations;

    public menuNavigations menuNav;

    public Text textPause;
    public GameObject elementsToHide;

    /// <summary>
    /// Set only by GameOver and never cleared here. After it is set, Escape is ignored and Pause
    /// always redraws the panel instead of resuming.
    /// </summary>
    private bool isGameOver;
    /// <summary>
    /// True while the pause panel is up. PanelSwitchActive uses it to decide whether closing a
    /// sub-panel returns to the pause panel or resumes play.
    /// </summary>
    private bool onPause;

    // Sounds
    public AudioFx audioFx;
    public AudioSource audio;

    public Light sceneLight;

    // Game events
    private GameGui guiScript;
    public cameraFollow camFollow;

    // Localization
    public Text[] settingsUIText;
    public Text[] configUIText;

    private void Start()
    {
        keeperObj = GameObject.Find("Keeper");
        if (keeperObj == null) {
            keeperObj = Instantiate(Resources.Load("Keeper", typeof(GameObject))) as GameObject;
            keeperObj.name = "Keeper";
        }

        keeper = keeperObj.GetComponent<Keeper>();

        // Mute slot 0 holds the music state; slot 1 holds the sound-effects state toggled in
        // ChangeSetting.
        audio.mute = UserPrefs.isMusicMuted(0);

        // -1 matches no index, so both multiply offers start hidden.
        SwitchMultiply(-1);
        buttonContinue.gameObject.SetActive(true);

        guiScript = FindObjectOfType<GameGui>();

        // The component's own Image is the full-screen backdrop, shown only while the pause panel
        // is open.
        GetComponent<Image>().enabled = false;

        // A value of zero or below means no control scheme was chosen yet. Both settings default
        // to 1 and the control panel opens, which also freezes time because the game is not
        // paused.
        if (UserPrefs.CarAxisControl <= 0 || UserPrefs.CarGasButton <= 0) {
            UserPrefs.CarAxisControl = UserPrefs.CarGasButton = 1;
            PanelSwitchActive(2);
        }

        LocalizeStatic();
    }

    /// <summary>
    /// Activates only the button whose index equals to. Any value outside the array, such as the
    /// default -1, hides all of them.
    /// </summary>
    private void SwitchMultiply(int to = -1)
    {
        for (int i = 0; i < buttonMultiply.Length; i++) {
            if (to == i) {
                buttonMultiply[i].SetActive(true);
            } else {
                buttonMultiply[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Set once a reward is granted, so Update stops offering the multiply buttons again.
    /// </summary>
    private bool isRewarded;

    public void LocalizeStatic()
    {
        // Guards calls made before Start has resolved the Keeper.
        if (keeperObj == null) {
            return;
        }

        textPause.text = keeper.GWord("Pause");

        // Settings
        settingsUIText[0].text = keeper.GWord("Settings");

        settingsUIText[1].text = keeper.GWord("Camera");
        settingsUIText[2].text = keeper.GWord("Sounds");
        settingsUIText[3].text = keeper.GWord("Music");

        settingsUIText[4].text = keeper.GWord("Steering");
        settingsUIText[5].text = keeper.GWord("Acceleration");

        settingsUIText[6].text = keeper.GWord("Back");

        configUIText[0].text = keeper.GWord("control0");
        configUIText[1].text = keeper.GWord("control1");

        configUIText[2].text = keeper.GWord("Tilt Screen") + " + " + keeper.GWord("Gas Button");
        configUIText[3].text = keeper.GWord("Tilt Screen") + " + " + keeper.GWord("Gas Auto");
        configUIText[4].text = keeper.GWord("Buttons") + " + " + keeper.GWord("Gas Button");
        configUIText[5].text = keeper.GWord("Buttons") + " + " + keeper.GWord("Gas Auto");
        // Only the combined scheme labels, index 2 onward, get their size changed: 25 for English
        // and 21 for every other language.
        for (int i = 2; i < configUIText.Length; i++) {
            
            if (keeper.GetCurrentLang() == "EN") {
                configUIText[i].fontSize = 25;
            } else {
                configUIText[i].fontSize = 21;
            }
        }
    }

    /// <summary>
    /// Hides every panel and the dim overlay and resumes time. isGameOver and the light color are
    /// left unchanged.
    /// </summary>
    public void Reload()
    {
        for (int i = 0; i < panels.Length; i++) panels[i].SetActive(false);
        subImage.SetActive(false);

        onPause = false;

        TimeScale(1);
    }

    // Время
    private void TimeScale(int scale)
    {
        if (scale == 1) {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        } else {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }
        // The parameter is an int, so only whole time scales are possible here.
        Time.timeScale = scale;
    }

    // Музыка
    private void Music()
    {
        // Toggles the music source and stores the new state in slot 0, so Start restores it next
        // time.
        audio.mute = !audio.mute;

        UserPrefs.setMusicMute(0, audio.mute);
    }

    // Отследить кнопку
    private void Update()
    {
        // ESC => Press
        if (Input.GetKeyDown(KeyCode.Escape) && isGameOver == false) {
            
            // An open settings or control panel takes priority: Escape closes it and does not
            // touch the pause state.
            if (panels[1].activeSelf) {
                PanelSwitchActive(1);
                return;
            }

            if (panels[2].activeSelf) {
                PanelSwitchActive(2);
                return;
            }
            
            Pause();
        } else if (isGameOver == true && isRewarded == false && guiScript.getMoney() >= 100) {
            SwitchMultiply(keeper.adcolonyManager.IsAdAvailable ? 1 : 0);
        } else if (isRewarded == true && buttonMultiply[1].activeSelf == true) {
            SwitchMultiply();
        }
    }

    /// <summary>
    /// Saves before loading menu 1, so the progress is stored before the scene changes. The
    /// coroutine ends one frame later.
    /// </summary>
    IEnumerator GameOverSaveProgress()
    {
        menuNav.SaveProgress();
        // После того как игрок проживает - грузим главное меню
        menuNav.LoadStatic(1);
        yield return null;
    }

    // Пауза
    public void Pause(bool isContinue = false)
    {
        // "Continue" after game over leaves the level. Otherwise the panel is drawn when it is
        // hidden or when the game is over, and in any other case the game resumes.
        if (isContinue && isGameOver) {
            StartCoroutine(GameOverSaveProgress());
        } else if (panels[0].activeSelf == false || isGameOver) {

            GetComponent<Image>().enabled = true;

            elementsToHide.SetActive(false);

            audio.Pause();
            audioFx.TempMute(true);

            // Рисуем панель паузы
            panels[0].SetActive(true);
            subImage.SetActive(true);

            // Рисуем очки
            GameObject.Find(panels[0].name + "/PanelAchieve/TextPoints").GetComponent<Text>().text = keeper.GWord("score") + guiScript.getPoints().ToString() + keeper.GWord("m");

            GameObject scoreText = panels[0].transform.Find("PanelAchieve/TextNewScore").gameObject;
            // "NEW SCORE SET" shows only when the run's points are strictly greater than the
            // stored Score; equal points do not count.
            scoreText.SetActive(guiScript.getPoints() > FindObjectOfType<UserPrefs>().Score);
            if (scoreText.activeSelf) {
                scoreText.GetComponent<Text>().text = keeper.GWord("NEW SCORE SET");
            }

            // Рисуем результаты
            for (int i = 0; i < calculations.Length; i++) {
                // Обозначаем калькуляторы монет
                Text coins = GameObject.Find(calculations[i].name + "/coins").GetComponent<Text>();

                if (i == 0) {
                    calculations[i].text = keeper.GWord("Progress") + "  " + guiScript.getProgress();
                    // Each progress unit is worth 50 coins, e.g. progress 6 shows 300.
                    coins.text = (guiScript.getProgress() * 50).ToString();

                } else if (i == 1) {
                    calculations[i].text = keeper.GWord("Cars overtaken") + "  " + guiScript.getTraffic();
                    coins.text = guiScript.getTrafficMoney().ToString();
                    
                } else if (i == 2) {
                    calculations[i].text = keeper.GWord("Bonus") + ": ";
                    // The bonus is whatever is left of the total. Example: total 900, traffic
                    // coins 300, progress 6: 900 − 300 − 300 = 300.
                    coins.text = (guiScript.getMoney() - guiScript.getTrafficMoney() - (guiScript.getProgress() * 50)).ToString();
                    
                } else if (i == 3) {
                    calculations[i].text = keeper.GWord("Total") + ": ";
                    coins.text = guiScript.getMoney().ToString();
                }
            }

            // Time stops only after the panel is filled, since the getters read the live run
            // state.
            TimeScale(0);
            onPause = true;

        } else {

            GetComponent<Image>().enabled = false;

            elementsToHide.SetActive(true);
            
            audioFx.TempMute(false);
            audio.Play();

            panels[0].SetActive(false);
            subImage.SetActive(false);

            onPause = false;
            TimeScale(1);
            // Start is called again on resume so the GUI script re-initialises after the pause.
            guiScript.Start();
        }
    }

    public void GameOver()
    {
        // Dims the scene light to a dark red tint to mark the end of the run.
        sceneLight.color = new Color(0.255f, 0.1f, 0.1f);
        textPause.text = keeper.GWord("GAME OVER");

        // Must be set before Pause so Pause takes the drawing branch even if the pause panel is
        // already open.
        isGameOver = true;

        elementsToHide.SetActive(false);
        Pause();
    }

    public void ShowRewardBasedVideo()
    {
        keeper.adcolonyManager.PerformAdColonyAction(Constants.AdColonyPlay);

        // The handler is added after the ad starts. A failed attempt leaves it attached, so it is
        // removed first to stay attached once, and again when this menu is destroyed.
        AdColony.Ads.OnRewardGranted -= RewardFromAd;
        AdColony.Ads.OnRewardGranted += RewardFromAd;
    }

    private void OnDestroy()
    {
        AdColony.Ads.OnRewardGranted -= RewardFromAd;
    }

    /// <summary>
    /// Only a successful grant detaches the handler. A failed callback leaves it attached so a
    /// later successful reward can still arrive.
    /// </summary>
    public void RewardFromAd(string zoneId, bool success, string name, int amount)
    {
        if (success == true) {

            AdColony.Ads.OnRewardGranted -= RewardFromAd;

            // Hides the ad offer at once; Update then clears all offers because isRewarded is
            // true.
            buttonMultiply[1].GetComponent<Button>().gameObject.SetActive(false);

            guiScript.multiplyMoney();

            Text coins = GameObject.Find(calculations[3].name + "/coins").GetComponent<Text>();
            // Shows the new total as half of it times two, e.g. a total of 1200 reads "600 x 2 =
            // 1200".
            coins.text = (guiScript.getMoney() / 2).ToString() + " x 2 = " + guiScript.getMoney().ToString();

            isRewarded = true;
        }
    }

    public int CarAxisGet()
    {
        return UserPrefs.CarAxisControl;
    }

    /// <summary>
    /// Passing 0 toggles between schemes 1 and 2, e.g. stored 1 gives 2; any other value is stored
    /// as given.
    /// </summary>
    public void CarAxisChange(int value)
    {
        if (value == 0) {
            value = UserPrefs.CarAxisControl == 1 ? 2 : 1;
        }
        UserPrefs.CarAxisControl = value;
    }

    public int CarGasGet()
    {
        return UserPrefs.CarGasButton;
    }

    /// <summary>
    /// Same rule as CarAxisChange: 0 toggles between 1 and 2, and other values are stored directly.
    /// </summary>
    public void CarGasChange(int value)
    {
        if (value == 0) {
            value = UserPrefs.CarGasButton == 1 ? 2 : 1;
        }
        UserPrefs.CarGasButton = value;
    }

    /// <summary>
    /// Toggles panel id. Closing goes back to the pause panel when paused and otherwise resumes
    /// play. Opening hides the pause panel when paused and otherwise freezes play.
    /// </summary>
    public void PanelSwitchActive(int id)
    {
        if (panels[id].activeSelf) {

            if (onPause) {
                panels[0].SetActive(true);

            } else {
                elementsToHide.SetActive(true);
                audioFx.TempMute(false);
                audio.Play();

                TimeScale(1);
                guiScript.Start();
            }

            panels[id].SetActive(false);

        } else {

            if (onPause) {
                panels[0].SetActive(false);

            } else {
                elementsToHide.SetActive(false);

                audio.Pause();
                audioFx.TempMute(true);

                TimeScale(0);
            }

            panels[id].SetActive(true);

            if (id == 1) {
                // The settings panel rewrites its value labels on every open so they match the
                // stored preferences.
                ReloadSetting();
            }
        }

        // Проверяем, активна ли хоть одна панель
        bool isNeed = false;
        // The last array entry is excluded, so only the other panels decide whether the dim
        // overlay is shown.
        for (int i = 0; i < panels.Length - 1; i++) {
            if (panels[i].activeSelf) {
                isNeed = true;
                break;
            }
        }

        // Ставим затемнение
        subImage.SetActive(isNeed);
    }

    /// <summary>
    /// Ids: 0 camera, 1 sound effects, 2 music, 3 steering scheme, 4 gas scheme. Only the matching
    /// label is refreshed, and an unknown id refreshes none.
    /// </summary>
    public void ChangeSetting(int id)
    {
        switch (id) {
            case 0:
                camFollow.ChangeCamera();
                break;
            case 1:
                UserPrefs.setMusicMute(1, !UserPrefs.isMusicMuted(1));
                break;
            case 2:
                Music();
                break;
            case 3:
                // Any value other than 2 becomes 2, so an unset value is also moved into the
                // two-state cycle.
                UserPrefs.CarAxisControl = UserPrefs.CarAxisControl == 2 ? 1 : 2;
                break;
            case 4:
                UserPrefs.CarGasButton = UserPrefs.CarGasButton == 2 ? 1 : 2;
                break;
            default:
                break;
        }
        ReloadSetting(id);
    }

    /// <summary>
    /// -1 refreshes all five labels. It first writes an English key and then replaces it with
    /// keeper.GWord's translation of that key.
    /// </summary>
    private void ReloadSetting(int id = -1)
    {
        if (id == 0 || id == -1) {
            settings[0].text = UserPrefs.GameCamera == 1 ? "First" : "Second";
        }
        if (id == 1 || id == -1) {
            settings[1].text = UserPrefs.isMusicMuted(1) ? "Off" : "On";
        }
        if (id == 2 || id == -1) {
            settings[2].text = audio.mute ? "Off" : "On";
        }
        if (id == 3 || id == -1) {
            settings[3].text = UserPrefs.CarAxisControl == 2 ? "Buttons" : "Tilt Screen";
        }
        if (id == 4 || id == -1) {
            settings[4].text = UserPrefs.CarGasButton == 2 ? "Automatic" : "Button";
        }

        // Second pass over the same ids. It needs settings to hold at least 5 entries.
        for (int i = 0; i < 5; i++) {
            if (id == -1 || id == i) {
                settings[i].text = keeper.GWord(settings[i].text);
            }
        }

    }

}
