/*
 * Checks game rules with xUnit facts that run against Engine and PlayerPrefs, resetting them first
 * so each fact starts from empty state. Most facts write through one UserPrefs and read through a
 * fresh one from NewPrefs, so they test what survives in PlayerPrefs rather than in memory. Other
 * facts call CryptoInt, ItemsData, Lang, roadLines, trafficEye and audioList directly, with fixed
 * inputs and expected results.
 */
using UnityEngine;
using Xunit;

public class RulesTests
{
    /// <summary>
    /// Resets Engine before adding the component, so each returned UserPrefs has to load its values
    /// from PlayerPrefs.
    /// </summary>
    static UserPrefs NewPrefs()
    {
        Engine.Reset();
        return new GameObject("prefs").AddComponent<UserPrefs>();
    }

    [Fact]
    public void UserPrefsKeepsEncryptedIntsAndReadsTamperedOnesAsZero()
    {
        PlayerPrefs.DeleteAll();
        UserPrefs up = NewPrefs();
        up.Money = up.Money + 1234;
        // The stored string must not contain the plain number, yet a fresh instance still reads
        // 1234 back from it.
        Assert.DoesNotContain("1234", PlayerPrefs.GetString("x_00ab15a"));
        Assert.Equal(1234, NewPrefs().Money);

        // Prefixing the stored string makes it unreadable, so Money is expected to read as 0, and
        // a later write works again.
        PlayerPrefs.SetString("x_00ab15a", "tampered" + PlayerPrefs.GetString("x_00ab15a"));
        up = NewPrefs();
        Assert.Equal(0, up.Money);
        up.Money = 10;
        Assert.Equal(10, NewPrefs().Money);
    }

    [Fact]
    public void UserPrefsKeepsOneInstalledItemPerCarAndCategory()
    {
        PlayerPrefs.DeleteAll();
        UserPrefs up = NewPrefs();
        up.itemSet(2, 2, 4);
        // Setting item 1 on the same car and category replaces item 4, so itemGet gives 3 for item
        // 1, 2 for the replaced item 4 and 0 for an item never set there.
        up.itemSet(2, 2, 1);
        up.itemSet(3, 2, 5);
        up = NewPrefs();
        Assert.Equal(2, up.itemGet(2, 2, 4));
        Assert.Equal(3, up.itemGet(2, 2, 1));
        Assert.Equal(0, up.itemGet(2, 2, 5));
        // With value 3, elGetbyVal gives the installed item number as text, and an empty string
        // for a car with nothing set.
        Assert.Equal("1", up.elGetbyVal(2, 2, 3));
        Assert.Equal("5", up.elGetbyVal(3, 2, 3));
        Assert.Equal("", up.elGetbyVal(0, 2, 3));
    }

    [Fact]
    public void CarOwnershipIsKeptByCarIdNotListPosition()
    {
        PlayerPrefs.DeleteAll();
        UserPrefs up = NewPrefs();
        // The car at position 0 counts as bought from the start.
        Assert.Equal(1, up.CarBoughtGet(0));
        Assert.Equal(0, up.CarBoughtGet(1));
        up.CarBoughtSet(1);
        up = NewPrefs();
        Assert.Equal(1, up.CarBoughtGet(1));
        Assert.Equal(0, up.CarBoughtGet(3));
        // _carId maps position 1 to id 2, and with UserPrefs.Car at 3 the no-argument form gives
        // 1.
        Assert.Equal(2, up._carId(1));
        UserPrefs.Car = 3;
        Assert.Equal(1, up._carId());
    }

    [Fact]
    public void CryptoIntReadsBackWhatWasWrittenAndBelowMinusOneAsZero()
    {
        CryptoInt c = new CryptoInt(7);
        Assert.Equal(7, c.Value);
        c.Value = 123456;
        Assert.Equal(123456, c.Value);
        // -1 reads back unchanged, but anything below it reads as 0.
        c.Value = -1;
        Assert.Equal(-1, c.Value);
        c.Value = -5;
        Assert.Equal(0, c.Value);
    }

    [Fact]
    public void ItemsAndUpgradePricesOutOfRange()
    {
        Assert.Equal("carPrefabs/wheels/wheel6", ItemsData.Get(2, 6).path);
        // Index 6 is valid and index 7 throws.
        Assert.ThrowsAny<System.ArgumentOutOfRangeException>(() => ItemsData.Get(2, 7));
        ItemsData.Performance p = new ItemsData.Performance();
        // Only an in-range category and level give a listed price. Level 16, level -1 and category
        // 3 all give 100000, and getAmount(3) gives 0.
        Assert.Equal(12000, p.getPrice(0, 15));
        Assert.Equal(100000, p.getPrice(0, 16));
        Assert.Equal(100000, p.getPrice(1, -1));
        Assert.Equal(100000, p.getPrice(3, 0));
        Assert.Equal(0, p.getAmount(3));
    }

    [Fact]
    public void LangFallsBackToEnglishAndReturnsAMissingKey()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        string code = "DE";
        // Lang takes the code by ref: an unsupported "DE" becomes "EN" and is saved to
        // UserPrefs.Lang. An empty code takes the saved language instead.
        Lang lang = new Lang(ref code);
        Assert.Equal("EN", code);
        Assert.Equal("EN", UserPrefs.Lang);
        Assert.Equal("Pause", lang.getString("Pause"));
        // A missing key comes back as the key itself.
        Assert.Equal("no such key", lang.getString("no such key"));
        code = "";
        UserPrefs.Lang = "RU";
        Assert.Equal("Пауза", new Lang(ref code).getString("Pause"));
        Assert.Equal("RU", code);
    }

    [Fact]
    public void RoadLines()
    {
        Assert.Equal(-8f, roadLines.getLineX(1));
        Assert.Equal(8f, roadLines.getLineX(5));
        Assert.Equal(0f, roadLines.getLineX(9));
        Assert.Equal(5.925f, roadLines.getLineB(4));
        Assert.Equal(8f, roadLines.getLineB(5));
        // getLineB(-1) may differ between calls, so the loop checks 20 results against the four
        // allowed values.
        for (int i = 0; i < 20; i++) Assert.Contains(roadLines.getLineB(-1), new[] { -5.925f, -2f, 2f, 5.925f });
    }

    // An eye on a body moving at 10 looks 10 ahead along z at a box.
    static int Eye(float targetZ, float targetSpeed, bool trigger = false)
    {
        Engine.Reset();
        GameObject car = new GameObject("car");
        car.AddComponent<Rigidbody>().velocity = Vector3.forward * 10;
        GameObject eyeObj = new GameObject("eye");
        eyeObj.transform.parent = car.transform;
        trafficEye eye = eyeObj.AddComponent<trafficEye>();
        GameObject other = new GameObject("other");
        other.transform.position = new Vector3(0, 0, targetZ);
        other.AddComponent<Rigidbody>().velocity = Vector3.forward * targetSpeed;
        other.AddComponent<BoxCollider>().isTrigger = trigger;
        return eye.slowerObjectInFront(10);
    }

    [Fact]
    public void TrafficEyeSeesSlowerCarsFarAndNear()
    {
        // A slower body 4 ahead gives 2 and one 8 ahead gives 1. A faster body, one 15 ahead or a
        // trigger gives 0.
        Assert.Equal(2, Eye(4, 5));
        Assert.Equal(1, Eye(8, 5));
        Assert.Equal(0, Eye(8, 15));
        Assert.Equal(0, Eye(15, 5));
        Assert.Equal(0, Eye(8, 5, true));
    }

    [Fact]
    public void AudioListRestartsAtTheFirstClipPastTheSavedIndex()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        GameObject go = new GameObject("music");
        AudioSource source = go.AddComponent<AudioSource>();
        audioList list = go.AddComponent<audioList>();
        list.audioClips = new[] { new AudioClip("a", 1), new AudioClip("b", 1), new AudioClip("c", 1) };
        list.sourceIndex = 1;
        Engine.Frame();
        // A saved index of 2 makes Play pick clip c and save 3. The next Play wraps round to a and
        // saves 1.
        UserPrefs.setMusicIndex(1, 2);
        list.Play();
        Assert.Equal("c", source.clip.name);
        Assert.Equal(3, UserPrefs.getMusicIndex(1));
        list.Play();
        Assert.Equal("a", source.clip.name);
        Assert.Equal(1, UserPrefs.getMusicIndex(1));
    }
}
