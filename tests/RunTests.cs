using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>A run: driving, coins, gifts, crashes, pause and settings, results and saved progress.</summary>
public class RunTests
{
    static Transform Car => GameObject.Find("car").transform;
    static Rigidbody Body => Car.GetComponent<Rigidbody>();

    // A first run, through the control chooser: steering buttons and a gas button.
    static void StartRun() { Play.Fresh(); Play.Do("wait 1", "click Play", "wait 0.1", "click ButtonsGas"); }

    // The road without traffic, where traffic would only get in the way.
    static void NoTraffic() { Play.Find<trafficArr>().gameObject.SetActive(false); }

    // The clip that the effects' source plays, and whether it is muted.
    static string Sound()
    {
        AudioSource fx = Play.Find<AudioFx>().GetComponent<AudioSource>();
        return fx.isPlaying ? fx.clip.name + (fx.mute ? " (muted)" : "") : "nothing";
    }

    // A number that the screen shows after "NAME: "
    static int Num(string screen, string name) { return int.Parse(Regex.Match(screen, name + @": (\d+)").Groups[1].Value); }

    // Moves the car 10 m a frame (the road follows) until it is past the next whole kilometre.
    static void Km()
    {
        float target = ((int)Car.position.z / 1000 + 1) * 1000 + 5;
        while (Car.position.z < target) { Car.position += Vector3.forward * 10f; Engine.Frame(); }
        Play.Do("wait 0.1");
    }

    // Drives at 10 m/s into a road cone set 6 m ahead in the car's lane.
    static void Cone()
    {
        GameObject cone = Object.Instantiate(Resources.Load("misc/road_cone", typeof(GameObject))) as GameObject;
        cone.transform.position = Car.position + new Vector3(0f, 0.2f, 6f);
        Body.velocity = Vector3.forward * 10f;
        Play.Do("wait 1");
    }

    // Passes a traffic car set 3 m ahead in the right lane, at 6 m/s without gas.
    static void Pass(GameObject traffic)
    {
        traffic.SetActive(true);
        trafficBot bot = traffic.GetComponent<trafficBot>();
        bot.z = Car.position.z + 3f;
        bot.Line = 4;
        bot.Unfreeze();
        Body.velocity = Vector3.forward * 6f;
        Play.Do("wait 1");
    }

    // Runs the car over the gift box; seeding the random draw that the pickup makes chooses the prize (0 boost, 1 coins x2, 2 ignore traffic).
    static void Prize(int id)
    {
        int seed = 0;
        do Random.InitState(++seed); while (Random.Range(0, 3) != id);
        Random.InitState(seed);
        GameObject box = Play.Find<endlessObjects>().GetComponentInChildren<giftBox>().gameObject;
        box.SetActive(true);
        box.transform.position = Car.position + Vector3.up * 0.5f;
        Engine.Frame();
    }

    [Fact]
    public void GasRaisesSpeedAndDistanceBrakeSlowsButtonsSteer()
    {
        StartRun();
        NoTraffic();
        string a = Play.Do("down gas", "wait 2", "show");
        string b = Play.Do("wait 1", "show");
        Assert.True(Num(a, "Speed") > 0 && Num(b, "Speed") > Num(a, "Speed"), a + b);
        Assert.True(Num(a, "Distance") > 0 && Num(b, "Distance") > Num(a, "Distance"), a + b);
        string c = Play.Do("down brake", "wait 1", "show");
        Assert.True(Num(c, "Speed") < Num(b, "Speed"), b + c);
        Play.Do("up brake", "down left", "wait 1");
        float left = Car.position.x;
        Play.Do("up left", "down right", "wait 2");
        Assert.True(left < -0.1f && Car.position.x > left + 0.1f, left + " " + Car.position.x);
    }

    // The metres that the brake button takes to stop the car from 15 m/s.
    static float Stopping()
    {
        NoTraffic();
        float z = Car.position.z;
        Body.velocity = Vector3.forward * 15f;
        Play.Do("down brake");
        for (int f = 0; f < 1000 && Body.velocity.z > 0f; f++) Engine.Frame();
        Play.Do("up brake");
        return Car.position.z - z;
    }

    [Fact]
    public void AHigherBrakesLevelStopsTheCarSooner()
    {
        StartRun();
        float level1 = Stopping();
        Play.Do("click Pause", "click Menu", "wait 0.1");
        Play.Find<UserPrefs>().Money = 1700;
        Play.Do("click buttonShopEngine", "click upgrade2", "click buttonShopEngine", "click Play", "wait 0.1");
        Assert.Equal(0, Play.Find<UserPrefs>().Money);
        float level2 = Stopping();
        Assert.True(level2 < level1 - 3f, level1 + " " + level2);
    }

    [Fact]
    public void LeavingTheRoadEndsTheRun()
    {
        StartRun();
        NoTraffic();
        string screen = Play.Do("down gas", "down left", "wait 7", "show");
        Assert.Contains("TextPause: GAME OVER", screen);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void OvertakingAndEachKilometrePayCoinsTimesTheMultiplier()
    {
        StartRun();
        trafficArr arr = Play.Find<trafficArr>();
        arr.enabled = false;
        foreach (GameObject t in arr.traffic) t.SetActive(false);
        Pass(arr.traffic[0]);
        string screen = Play.Do("show");
        Assert.Contains("HUD/Coins: 4\n", screen);  // 2 + 1 per 2.5 m/s at 6 m/s
        Assert.Contains("MoneyAdd/amount: +4\n", screen);
        Km();
        screen = Play.Do("show");
        Assert.Contains("HUD/Coins: 54\n", screen);
        Assert.Contains("MoneyAdd/amount: +50\n", screen);
        Play.Find<GameGui>().Multiplier = 2;
        Pass(arr.traffic[1]);
        screen = Play.Do("show");
        Assert.Contains("HUD/Coins: 62\n", screen);
        Assert.Contains("MoneyAdd/amount: +8\n", screen);
        screen = Play.Do("click Pause", "show");
        Assert.Contains("CalcProgress: Progress  1\nGameCanvas/PanelPause/CalcProgress/coins: 50\n", screen);
        Assert.Contains("CalcTraffic: Cars overtaken  2\nGameCanvas/PanelPause/CalcTraffic/coins: 8\n", screen);
        Assert.Contains("CalcBonus/coins: 4\n", screen);
        Assert.Contains("CalcTotal/coins: 62\n", screen);
        // a car passed before pays again when the pool brings it back ahead
        Play.Do("click Continue");
        Pass(arr.traffic[0]);
        Assert.Contains("HUD/Coins: 70\n", Play.Do("show"));
    }

    [Fact]
    public void EachGiftPrizeLastsItsTime()
    {
        StartRun();
        NoTraffic();
        // boost: 10 s above the car's top speed
        float top = Car.GetComponent<carMovement>().speedLimit * 3.6f;
        Prize(0);
        Image icon = GameObject.Find("PanelPrize/Image/icon").GetComponent<Image>();
        Assert.Equal("boost", icon.sprite.name);
        Assert.Equal("boost", Sound());
        Body.velocity = Vector3.forward * top / 3.6f;
        Assert.True(Num(Play.Do("down gas", "wait 1", "show"), "Speed") > top + 3);
        Play.Do("wait 8.5");
        Assert.True(Play.Shown("PanelPrize"));
        Play.Do("wait 1");
        Assert.False(Play.Shown("PanelPrize"));
        Body.velocity = Vector3.forward * top / 3.6f;
        Assert.True(Num(Play.Do("wait 1", "show"), "Speed") <= top);
        Body.velocity = Vector3.zero;
        Play.Do("up gas");
        // coins x2 for 20 s, taken with the sounds turned off in the pause
        Play.Do("click Pause", "click Settings", "click rowSounds", "click Back", "click Continue");
        GameGui gui = Play.Find<GameGui>();
        Prize(1);
        Assert.Equal("coins", icon.sprite.name);
        Assert.Equal("boost (muted)", Sound());
        Play.Do("wait 19.5");
        Assert.Equal(2, gui.Multiplier);
        Play.Do("wait 1");
        Assert.Equal(1, gui.Multiplier);
        Assert.False(Play.Shown("PanelPrize"));
        // ignore traffic for 30 s
        collision hit = Car.GetComponent<collision>();
        Prize(2);
        Assert.Equal("shield", icon.sprite.name);
        Play.Do("wait 29.5");
        Assert.True(hit.colIgnore && Play.Shown("PanelPrize"));
        Play.Do("wait 1");
        Assert.False(hit.colIgnore || Play.Shown("PanelPrize"));
    }

    [Fact]
    public void ACrashOrAConeEndsTheRunWithTheResultsFilled()
    {
        StartRun();
        UserPrefs up = Play.Find<UserPrefs>();
        up.Score = up.Score + 1000;  // a best score that this run won't beat
        // a pause and a resume without a new best score, then a crash into a slower car
        Assert.DoesNotContain("NEW SCORE SET", Play.Do("click Pause", "show"));
        Play.Do("click Continue");
        trafficArr arr = Play.Find<trafficArr>();
        arr.enabled = false;
        foreach (GameObject t in arr.traffic) t.SetActive(false);
        trafficBot slow = arr.traffic[0].GetComponent<trafficBot>();
        slow.gameObject.SetActive(true);
        slow.z = Car.position.z + 10f;
        slow.Line = 3;
        slow.Unfreeze();
        Body.velocity = Vector3.forward * 10f;
        string screen = Play.Do("wait 1.5", "show");
        Assert.Matches(@"TextPause: GAME OVER\nGameCanvas/PanelPause/PanelAchieve/TextPoints: Score: [1-9]\d* m\n", screen);
        Assert.DoesNotContain("NEW SCORE SET", screen);
        Assert.Equal("crash", Sound());
        Assert.Contains("CalcTraffic: Cars overtaken  0\n", screen);
        Assert.Contains("CalcTotal: Total: \nGameCanvas/PanelPause/CalcTotal/coins: 0\n", screen);
        Assert.Equal(0f, Time.timeScale);
        // Continue starts a new run, which a cone ends
        Play.Do("click Continue", "wait 0.1");
        Assert.Equal(1f, Time.timeScale);
        NoTraffic();
        // past 4000 m the road still sets its next row of cones ahead of the car
        for (int k = 0; k < 5; k++) Km();
        Assert.True(Play.Find<endlessObjects>().transform.Find("cone_0").position.z > Car.position.z);
        Cone();
        Assert.Contains("TextPause: GAME OVER", Play.Do("show"));
        Assert.Equal("cone", Sound());
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void PauseFreezesAndSettingsToggleAndSave()
    {
        StartRun();
        Assert.Contains("TextPause: Pause", Play.Do("click Pause", "show"));
        Assert.Equal(0f, Time.timeScale);
        string screen = Play.Do("click Settings", "show");
        foreach (string row in new[] { "rowCamera/label: Camera\nGameCanvas/PanelSettings/rowCamera/value: Second",
            "rowSounds/label: Sounds\nGameCanvas/PanelSettings/rowSounds/value: On", "rowMusic/label: Music\nGameCanvas/PanelSettings/rowMusic/value: On",
            "rowSteering/label: Steering\nGameCanvas/PanelSettings/rowSteering/value: Buttons",
            "rowAcceleration/label: Acceleration\nGameCanvas/PanelSettings/rowAcceleration/value: Button" }) Assert.Contains(row, screen);
        screen = Play.Do("click rowCamera", "click rowSounds", "click rowMusic", "click rowSteering", "click rowAcceleration", "show");
        foreach (string value in new[] { "rowCamera/value: First", "rowSounds/value: Off", "rowMusic/value: Off", "rowSteering/value: Tilt Screen", "rowAcceleration/value: Automatic" })
            Assert.Contains(value, screen);
        Assert.True(UserPrefs.GameCamera == 1 && UserPrefs.isMusicMuted(1) && UserPrefs.isMusicMuted(0));
        Assert.True(UserPrefs.CarAxisControl == 1 && UserPrefs.CarGasButton == 2);
        Assert.Contains("rowCamera/value: Second", Play.Do("click rowCamera", "show"));
        Assert.Equal(0, UserPrefs.GameCamera);
        Assert.Contains("TextPause: Pause", Play.Do("click Back", "show"));
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("HUD/Speed", Play.Do("click Continue", "show"));
        Assert.Equal(1f, Time.timeScale);
        // the steering and gas chosen in the pause are in force: tilt steers, the gas works by itself
        NoTraffic();
        Assert.False(Play.Shown("ControlButtons/left") || Play.Shown("HUD/gas"));
        Play.Do("tilt 0.5", "wait 2");
        Assert.True(Body.velocity.z > 1f && Car.position.x > 0.1f, Body.velocity + " " + Car.position);
    }

    [Fact]
    public void GameOverShowsTheResultsAndContinueSavesScoreAndMoney()
    {
        StartRun();
        NoTraffic();
        Km();
        Cone();
        string screen = Play.Do("show");
        int points = Num(screen, "TextPoints: Score");
        Assert.True(points > 1000, screen);
        Assert.Contains("TextNewScore: NEW SCORE SET", screen);
        Assert.Contains("CalcProgress: Progress  1\nGameCanvas/PanelPause/CalcProgress/coins: 50\n", screen);
        Assert.Contains("CalcTraffic: Cars overtaken  0\nGameCanvas/PanelPause/CalcTraffic/coins: 0\n", screen);
        Assert.Contains("CalcBonus: Bonus: \nGameCanvas/PanelPause/CalcBonus/coins: 0\n", screen);
        Assert.Contains("CalcTotal: Total: \nGameCanvas/PanelPause/CalcTotal/coins: 50\n", screen);
        Assert.False(Play.Shown("multiply"));  // under 100 coins
        Play.Do("click Continue", "wait 0.1");
        UserPrefs up = Play.Find<UserPrefs>();
        Assert.Equal(points, up.Score);
        Assert.Equal(50, up.Money);
    }

    [Fact]
    public void TheRewardedAdDoublesTheTotalAndTheMoney()
    {
        // a run ended by a cone with 100 coins
        void ToGameOver() { NoTraffic(); Play.Find<GameGui>().Multiplier = 2; Km(); Cone(); }
        StartRun();
        ToGameOver();
        Assert.True(Play.Shown("multiply"));
        Assert.Contains("CalcTotal/coins: 100 x 2 = 200\n", Play.Do("click multiply", "wait 0.02", "show"));
        Assert.False(Play.Shown("multiply"));
        Play.Do("click Continue", "wait 0.1");
        Assert.Equal(200, Play.Find<UserPrefs>().Money);
        // an ad that ends without a reward pays nothing, and a later rewarded one doubles once, in this run or the next
        AdColonyManager ads = Play.Find<AdColonyManager>();
        ads.RewardFails = true;
        ToGameOver();
        Assert.Contains("CalcTotal/coins: 100\n", Play.Do("click multiply", "wait 0.02", "show"));
        Play.Do("click Continue", "wait 0.1");
        ToGameOver();
        Play.Do("click multiply", "wait 0.02");
        ads.RewardFails = false;
        Assert.Contains("CalcTotal/coins: 100 x 2 = 200\n", Play.Do("click multiply", "wait 0.02", "show"));
        Play.Do("click Continue", "wait 0.1");
        Assert.Equal(500, Play.Find<UserPrefs>().Money);
    }

    [Fact]
    public void SavedProgressIsReadBackAfterARestartAndATamperedValueAsZero()
    {
        Play.Fresh();
        Play.Do("wait 1");
        UserPrefs up = Play.Find<UserPrefs>();
        up.Score = 1234;
        up.Money = 5678;
        Play.Restart();
        string screen = Play.Do("wait 1", "show");
        Assert.Contains("PreGameCanvas/Score: Score: 1234m\n", screen);
        Assert.Contains("PreGameCanvas/Money: 5678\n", screen);
        PlayerPrefs.SetString("x_00ab15a", "x" + PlayerPrefs.GetString("x_00ab15a"));
        Play.Restart();
        screen = Play.Do("wait 1", "show");
        Assert.Contains("PreGameCanvas/Money: 0\n", screen);
        Assert.Contains("PreGameCanvas/Score: Score: 1234m\n", screen);
    }
}
