/*
 * Persists game settings in PlayerPrefs. Static properties read and write fixed keys directly,
 * while instance values such as money, score, purchases, colours and engine levels go through
 * getInt and setInt, which store strings encrypted with a per-value secret via Crypto and cache
 * decoded values in dynData. Per-car item sections are kept as encrypted 'el=val;' strings cached
 * in dynItems, with value 3 marking the selected element. Awake must run before any instance
 * method, and setInt only writes keys that getInt has already cached.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserPrefs : MonoBehaviour {

    /// <summary>
    /// One cached pair: the PlayerPrefs key or item element name, and its decoded int.
    /// </summary>
    private struct DynData {
        public string el;
        public int val;
    }
    /// <summary>
    /// One cached item section: its PlayerPrefs key and the parsed el=val pairs.
    /// </summary>
    private struct DynItems {
        public string index;
        public List<DynData> elements;
    }

    private List<DynData> dynData;
    private List<DynItems> dynItems;

    public static string Lang {
        get {
            return PlayerPrefs.GetString("x_00eff5");
        }
        set {
            PlayerPrefs.SetString("x_00eff5", value);
        }
    }

    public static int getMusicIndex(int index) {
        return UnityEngine.PlayerPrefs.GetInt("x_04cf20" + (index * 2));
    }

    public static void setMusicIndex(int index, int value) {
        PlayerPrefs.SetInt("x_04cf20" + (index * 2), value);
    }

    public static bool isMusicMuted(int index) {
        // Only 916 counts as muted; 504, an unset key (read as 0) or any other value reads as not
        // muted.
        return UnityEngine.PlayerPrefs.GetInt("x_04cf10" + (index * 2)) == 916;
    }

    public static void setMusicMute(int index, bool value) {
        PlayerPrefs.SetInt("x_04cf10" + (index * 2), value ? 916 : 504);
    }

    // CAR
    public static int Car {
        get {
            return PlayerPrefs.GetInt("x_00e259f1");
        }
        set {
            PlayerPrefs.SetInt("x_00e259f1", value);
        }
    }

    // camera
    public static int GameCamera {
        get {
            return PlayerPrefs.GetInt("x_01f1090b");
        }
        set {
            PlayerPrefs.SetInt("x_01f1090b", value);
        }
    }

    // steering wheel / Accelerometer control
    public static int CarAxisControl {
        get {
            return PlayerPrefs.GetInt("x_01f1a90b");
        }
        set {
            PlayerPrefs.SetInt("x_01f1a90b", value);
        }
    }

    // gas / brake button
    public static int CarGasButton {
        get {
            return PlayerPrefs.GetInt("x_07a9d22e");
        }
        set {
            PlayerPrefs.SetInt("x_07a9d22e", value);
        }
    }

    /*
     * ENCODED PARAMETERS 
     */

    // param money
    public int Money {
        get {
            return getInt("x_00ab15a", "PLACEHOLDER_MONEY_KEY");
        }
        set {
            setInt("x_00ab15a", value, "PLACEHOLDER_MONEY_KEY");
        }
    }

    // get/set carBought
    public int CarBoughtGet(int car = -1) {
        // if it is a current car
        if (car == -1) {
            // -1 means the current car; UserPrefs.Car holds a list position, which the next step
            // maps to the car's id.
            car = UserPrefs.Car;
        }

        // get id from base array
        car = ItemsData.list[0][car].id;

        // For id 2 the key is x_028b10380, because ((3*119)-11)*(2*15)=10380 is multiplied before
        // the string join. A purchase is recorded by storing the id itself, so for id 0 the unset
        // default of 0 already reads as bought.
        int value = getInt("x_0" + (car * 14) + "b" + (((car + 1) * 119) - 11) * (car * 15), "PLACEHOLDER_BOUGHT_KEY" + (car * 12));
        return value == car ? 1 : 0;
    }
    public void CarBoughtSet(int car = -1) {
        // if it is a current car
        if (car == -1) {
            car = UserPrefs.Car;
        }

        // get id from base array
        car = ItemsData.list[0][car].id;

        setInt("x_0" + (car * 14) + "b" + (((car + 1) * 119) - 11) * (car * 15), car, "PLACEHOLDER_BOUGHT_KEY" + (car * 12));
    }

    public void CarItemBuy(int type, int value, int car = -1) {
        // if it is a current car
        if (car == -1) {
            car = UserPrefs.Car;
        }

        // get id from base array
        car = ItemsData.list[0][car].id;
    }

    public int _carId(int car = -1) {
        // if it is a current car
        if (car == -1) {
            car = UserPrefs.Car;
        }

        return ItemsData.list[0][car].id;
    }


    // get ID color (body color)
    public int CarColor {
        get {
            int saveInDefaultColor = 0;
            int car = ItemsData.list[0][UserPrefs.Car].id;

            // The key uses integer division: for id 2 it is x_0b2fc2367, from 5*478=2390 minus
            // 118/5=23. If the key does not exist yet, car ids 2 and 3 get default colours 5 and
            // 1.
            if (!PlayerPrefs.HasKey("x_0b" + car + "fc" + (((car + 3) * 478) - 118 / (car + 3)))) {
                if (car == 2) {
                    saveInDefaultColor = 5;
                }
                else if (car == 3) {
                    saveInDefaultColor = 1;
                }
            }


            // In the secret, car+14 is added as a number before being joined to the text. This
            // getInt call also caches the key, which setInt needs before the setter can write.
            int t = getInt("x_0b" + car + "fc" + (((car + 3) * 478) - 118 / (car + 3)), car + 14 + "PLACEHOLDER_COLOR_KEY");

            if (saveInDefaultColor != 0) {
                // Writes the default through the setter and returns it; on later reads the key
                // exists, so no default is applied again.
                t = CarColor = saveInDefaultColor;
            }

            return t;

        }
        set {
            int car = ItemsData.list[0][UserPrefs.Car].id;
            setInt("x_0b" + car + "fc" + (((car + 3) * 478) - 118 / (car + 3)), value, car + 14 + "PLACEHOLDER_COLOR_KEY");
        }
    }
    
    // score
    public int Score {
        get {
            return getInt("x_01af51b", "PLACEHOLDER_SCORE_KEY");
        }
        set {
            setInt("x_01af51b", value, "PLACEHOLDER_SCORE_KEY");
        }
    }

    /* ENGINE BLOCKS */
    public int CarEngineGet(int index, int car = -1) {
        // if it is a current car
        if (car == -1) {
            car = UserPrefs.Car;
        }

        // get id from base array
        car = ItemsData.list[0][car].id;
        // Each car id and engine index get their own key, joined as text; for id 0 and index 0 it
        // is x_00c108584.
        return getInt("x_0" + (car * 14) + "c" + (((car + 1) * 119) - 11) + (((index+5) * 119) - 11), "PLACEHOLDER_ENGINE_KEY" + ((car + 1) * (index + 12)));
    }
    public void CarEngineSet(int index, int value, int car = -1) {
        // if it is a current car
        if (car == -1) {
            car = UserPrefs.Car;
        }

        // get id from base array
        car = ItemsData.list[0][car].id;
        setInt("x_0" + (car * 14) + "c" + (((car + 1) * 119) - 11) + (((index + 5) * 119) - 11), value, "PLACEHOLDER_ENGINE_KEY" + ((car + 1) * (index + 12)));
    }

    // set int in a PlayerPrefs
    public void setInt(string el, int value, string secret = "PLACEHOLDER_DEFAULT_KEY") {
        string stored = PlayerPrefs.GetString(el);

        // check
        int checkValue = -2;
        // Acts only on a key already cached by getInt; an uncached key is left unwritten. If the
        // cached value does not match what decrypts from PlayerPrefs, 0 is stored and cached
        // instead of value.
        for (int i = 0; i < dynData.Count; i++) {
            if (dynData[i].el == el) {
                checkValue = dynData[i].val;
                if (checkValue.ToString() == Crypto.DecryptStringAES(stored, secret)) {
                    PlayerPrefs.SetString(el, Crypto.EncryptStringAES(value.ToString(), secret));
                }
                else {
                    value = 0;
                    PlayerPrefs.SetString(el, Crypto.EncryptStringAES(0.ToString(), secret));
                }
                // The entry is replaced whole because the List<T> indexer returns a copy of a
                // struct element, so its fields cannot be set through it.
                dynData[i] = new DynData { el=el, val=value };
            }
                
        }
    }

    // get int from a PlayerPrefs
    public int getInt(string el, string secret = "PLACEHOLDER_DEFAULT_KEY") {


        // A cached value is returned without reading PlayerPrefs again.
        for (int i = 0; i < dynData.Count; i++) {
            if (dynData[i].el == el) {
                return dynData[i].val;
            }
        }

        // encrypted
        string stored = PlayerPrefs.GetString(el);

        // by default
        int value = 0;

        // A missing key (GetString returns an empty string) or a raw 0 is stored as an encrypted
        // 0, so the key exists from then on.
        if (stored == string.Empty || stored == "0") {
            PlayerPrefs.SetString(el, Crypto.EncryptStringAES("0", secret));
        }
        else {
            // Convert.ToInt32 throws if the decrypted text is not a number.
            value = System.Convert.ToInt32(Crypto.DecryptStringAES(stored, secret));
        }

        // save to ram
        dynData.Add(new DynData { el=el, val = value });

        return value;
    }

    // dynamic parameters
    private int _getRamValueByIndexIdAndElId(int indexId, int elId) {
        // Out-of-range section or element ids, including -1 from the lookups, read as 0.
        if (indexId < 0 || indexId > (dynItems.Count-1)) {
            return 0;
        }

        if (elId < 0 || elId > dynItems[indexId].elements.Count - 1) {
            return 0;
        }

        return dynItems[indexId].elements[elId].val;
    }

    private int _getRamIndexId(string index) {
        int positionInRam = -1;
        for (int i = 0; i < dynItems.Count; i++) {
            if (dynItems[i].index == index) {
                positionInRam = i;
                break;
            }
        }
        return positionInRam;
    }

    /// <summary>
    /// Gives the position of the element named ramEl in a cached section, or -1 if the section id
    /// is invalid or the name is absent.
    /// </summary>
    private int _getRamElIdByIndexId(int indexId, string ramEl) {
        // ram element id
        if (indexId < 0 || indexId > (dynItems.Count - 1)) {
            return -1;
        }

        for (int r = 0; r < dynItems[indexId].elements.Count; r++) {
            if (dynItems[indexId].elements[r].el == ramEl) {
                return r;
            }
        }
        return -1;
    }

    /// <summary>
    /// Parses a section stored as 'el=val;el=val;'. Empty or 0 text gives an empty section; pieces
    /// without exactly one '=' or with a non-integer value are skipped, which also drops the empty
    /// piece after the trailing ';'.
    /// </summary>
    private DynItems _getFromRom(string index, string secret = "PLACEHOLDER_ITEMS_KEY") {
        // load
        DynItems items = new DynItems {
            index = index,
            elements = new List<DynData>()
        };

        // get from rom
        string text = Crypto.DecryptStringAES(PlayerPrefs.GetString(index), secret);

        if (text == string.Empty || text == "0") {
            // needed to create this section
            return items;
        }

        string[] pairs = text.Split(";".ToCharArray());

        if (pairs == null) {
            return items;
        }
        else {
            // explode each
            for (int i = 0; i < pairs.Length; i++) {
                // explode each
                string[] pair = pairs[i].Split("=".ToCharArray());

                if (pair == null || pair.Length != 2) {
                    continue;
                }

                int value = 0;
                try {
                    value = System.Convert.ToInt32(pair[1]);
                } catch (System.Exception) {
                    continue;
                }

                items.elements.Add(new DynData { el = pair[0], val = value });
            }
        }

        return items;
    }

    // update ram info, and get RT index from rom
    private int _reloadItemsIntoRam(string index, string secret = "PLACEHOLDER_ITEMS_KEY") {
        // is in RAM ?
        int positionInRam = _getRamIndexId(index);

        // Always rereads the section from PlayerPrefs, replacing the cached copy or appending a
        // new one, and returns its position in dynItems.
        if (positionInRam == -1) {
            // eh? Load!
            dynItems.Add(_getFromRom(index, secret));
            positionInRam = dynItems.Count - 1;
        }
        else {
            // update
            dynItems[positionInRam] = _getFromRom(index, secret);
        }

        return positionInRam;
    }

    // replace values by key INT -> INT in specified place
    private void _replaceRamValuesByIndex(int indexId, int from, int to) {
        // bad ID 
        if (indexId < 0 || indexId > (dynItems.Count - 1)) {
            return;
        }

        // Every element holding from is set to to, replacing each struct whole.
        for (int i = 0; i < dynItems[indexId].elements.Count; i++) {
            if (dynItems[indexId].elements[i].val == from) {
                dynItems[indexId].elements[i] = new DynData { el=dynItems[indexId].elements[i].el, val = to };
            }
        }
    }

    // replace value in place of el in RAM array index
    private bool _replaceRamValueByIndexAndElementId(int indexId, int ramElementId, int to) {
        // bad ID 
        if (indexId < 0 || indexId > (dynItems.Count - 1)) {
            return false;
        }

        // Returns false for an element id of -1 (name not found) or one past the end, so the
        // caller can append the element.
        if (ramElementId >= 0 && ramElementId < dynItems[indexId].elements.Count) {
            dynItems[indexId].elements[ramElementId] = new DynData { el = dynItems[indexId].elements[ramElementId].el, val = to };
            return true;
        }

        return false;
    }

    // car element index
    private string _itemsKey(int carId, int listElementId) {
        // For car 1 and category 2 this builds x_04d29f4bfe33: 2+1*2=4, 1+2+26=29, 2*2=4, then
        // 1+2=3.
        return "x_0" + (listElementId + (carId * 2)) + "d" + (carId + listElementId + 26) + "f" + ((listElementId) * 2) + "bfe3" + (carId + 2);
    }
    // car element secret (module password)
    private string _itemsSecret(int carId, int listElementId) {
        return "PLACEHOLDER_ITEM_KEY_" + (carId) + "_" + (listElementId);
    }

    // put to rom
    public void itemSet(int carId, int categoryId, int elementId) {
        // reload from ROM 
        int positionInRam = _reloadItemsIntoRam(_itemsKey(carId, categoryId), _itemsSecret(carId, categoryId));

        // bough yet?
        _replaceRamValuesByIndex(positionInRam, 3, 2);

        // Value 3 marks the selected element: any earlier 3 has just been lowered to 2, and the
        // chosen one is set to 3 or appended with 3. Example: '1=3;4=2;' with elementId 4 becomes
        // '1=2;4=3;'.
        if (!_replaceRamValueByIndexAndElementId(positionInRam, _getRamElIdByIndexId(positionInRam, elementId.ToString()), 3)) {
            // append new one
            dynItems[positionInRam].elements.Add(new DynData { el = elementId.ToString(), val = 3 });
        }

        // write to rom
        string data = string.Empty;
        for (int i = 0; i < dynItems[positionInRam].elements.Count; i++) {
           // Rebuilds the whole section in the same 'el=val;' form that _getFromRom parses.
           data += (dynItems[positionInRam].elements[i].el + "=" + dynItems[positionInRam].elements[i].val + ";");
        }

        if (data == string.Empty) {
            return;
        }

        PlayerPrefs.SetString(_itemsKey(carId, categoryId), Crypto.EncryptStringAES(data, _itemsSecret(carId, categoryId)));
    }

    // get from rom
    public int itemGet(int carId, int categoryId, int elementId) {
        // is in RAM ?
        int positionInRam = _getRamIndexId( _itemsKey(carId, categoryId));
        // These lookups give -1, -1 and 0 when the section is not cached; the value is used only
        // if the section was found.
        int ramElId = _getRamElIdByIndexId(positionInRam, elementId.ToString());
        int ramValue = _getRamValueByIndexIdAndElId(positionInRam, ramElId);

        if (positionInRam != -1) {
            return ramValue;
        }

        // update
        dynItems.Add(_getFromRom(_itemsKey(carId, categoryId), _itemsSecret(carId, categoryId)));
        
        // last but not least
        positionInRam = _getRamIndexId(_itemsKey(carId, categoryId));
        // After loading, an element absent from the section still reads as 0.
        ramElId = _getRamElIdByIndexId(positionInRam, elementId.ToString());
        ramValue = _getRamValueByIndexIdAndElId(positionInRam, ramElId);

        return ramValue;
    }

    // get el by value
    public string elGetbyVal(int carId, int categoryId, int val) {
        // is in RAM ?
        int positionInRam = _getRamIndexId(_itemsKey(carId, categoryId));

        // Loads the section if needed, then returns the name of the first element holding val (val
        // 3 gives the selected element), or an empty string if none matches.
        if (positionInRam == -1) {
            // load
            dynItems.Add(_getFromRom(_itemsKey(carId, categoryId), _itemsSecret(carId, categoryId)));
        }

        positionInRam = _getRamIndexId(_itemsKey(carId, categoryId));

        for (int i = 0; i < dynItems[positionInRam].elements.Count; i++) {
            if (dynItems[positionInRam].elements[i].val == val) {
                return dynItems[positionInRam].elements[i].el;
            }
        }

        return string.Empty;
    }

    
    
    private void toDefault() {
    }

    /// <summary>
    /// Creates the caches that every instance read and write uses; Unity calls Awake before Start.
    /// </summary>
    void Awake() {
        dynData = new List<DynData>();
        dynItems = new List<DynItems> {  };
    }

    public static bool hasKey(string param) {
        return UnityEngine.PlayerPrefs.HasKey(param);
    }

    public static void Reset() {
        // Deletes every PlayerPrefs key, not only the ones used here; values already cached in
        // dynData and dynItems stay in memory.
        UnityEngine.PlayerPrefs.DeleteAll();
    }
}
