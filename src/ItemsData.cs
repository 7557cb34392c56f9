/*
 * Holds static catalogues of car, body colour and wheel entries, each with a resource path and
 * price, plus per-level price tables for wheel, engine and brake upgrades. Get fills in missing
 * ids and wheel paths on lookup, and Performance maps a type and level to a price, with a fixed
 * fallback price when the level is out of range.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemsData : MonoBehaviour {

    public class ListElements {
        /// <summary>
        /// -1 marks an entry whose id Get fills from its list position; a price left unset is 0.
        /// </summary>
        public int id = -1;
        public string path = null;
        public int price;
    }

    /// <summary>
    /// Outer index 0 is cars, 1 body colours, 2 wheels; the inner index is the list position, which
    /// for cars differs from the id (position 1 holds id 2).
    /// </summary>
    public static List<ListElements>[] list = new List<ListElements>[3] {
        new List<ListElements> {
            new ListElements{id = 0, path = "carPrefabs/car0", },
            new ListElements{id = 2, path = "carPrefabs/car2", price = 50000, },
            new ListElements{id = 3, path = "carPrefabs/car3", price = 80000, },
            new ListElements{id = 1, path = "carPrefabs/car1", price = 110000, }
        },
        new List<ListElements> {
            new ListElements{id = 0, path = "carPrefabs/Colors/Color0", price = 500, },
            new ListElements{id = 1, path = "carPrefabs/Colors/Color1", price = 1000, },
            new ListElements{id = 2, path = "carPrefabs/Colors/Color2", price = 800, },
            new ListElements{id = 3, path = "carPrefabs/Colors/Color3", price = 1000, },
            new ListElements{id = 4, path = "carPrefabs/Colors/Color4", price = 900, },
            new ListElements{id = 5, path = "carPrefabs/Colors/Color5", price = 1200, },
            new ListElements{id = 6, path = "carPrefabs/Colors/Color6", price = 1400 },
            new ListElements { id = 7, path = "carPrefabs/Colors/Color7", price = 1500 }
        },
        new List<ListElements> {
            new ListElements{ id = 0, path = "carPrefabs/wheels/wheel0" },
            new ListElements{ id = 1, path = "carPrefabs/wheels/wheel1", price = 2100 },
            new ListElements{ id = 2, path = "carPrefabs/wheels/wheel2", price = 3000 },
            new ListElements{ id = 3, path = "carPrefabs/wheels/wheel3", price = 3400 },
            new ListElements{ id = 4, path = "carPrefabs/wheels/wheel4", price = 4300 },
            new ListElements{ id = 5, path = "carPrefabs/wheels/wheel5", price = 5000 },
            new ListElements{ price = 4800 }
        }
    };

    public static ListElements Get(int type, int id) {
        // An out-of-range type or id throws; the entry returned is the shared static object, so
        // filled-in fields persist for every later caller.
        ListElements element = list[type][id];

        // auto generate element
        if (element.id == -1) {
            element.id = id;
        }
        // auto generate wheel path
        if (type == 2 && element.path == null) {
            // For example the last wheel entry, which has only a price, becomes id 6 with path
            // carPrefabs/wheels/wheel6 on Get(2, 6).
            element.path = "carPrefabs/wheels/wheel" + id;
        }

        return element;
    }

    public class Performance {
        /// <summary>
        /// Level is the array index and level 0 costs 0; wheels have 16 levels, engine 14 and
        /// brakes 21.
        /// </summary>
        public static int[] wheelsPrice = new int[] { 
            0, 1000, 1400, 2100, 2800, 3600, 4500, 5400, 6100, 6800, 7300, 8000, 8600, 9400, 10100, 12000 
        };
        public static int[] EnginePrice = new int[] {
            0, 1500, 2300, 3500, 4100, 4900, 5600, 6000, 7900, 8000, 10000, 12000, 14200, 15500
        };

        public static int[] BrakesPrice = new int[] { 
            0, 1700, 2400, 3300, 4000, 4800, 5600, 6300, 7200, 8100, 9400, 10100, 11200, 12500, 13600, 14200, 15000, 16800, 17400, 18900, 20000
        };

        public int getAmount(int type) {
            return getArrayByType(type).Length;
        }

        private int[] getArrayByType(int type) {
            // wheels
            if (type == 0) return wheelsPrice;
            else if (type == 1) return EnginePrice;
            else if (type == 2) return BrakesPrice;

            // An unknown type yields an empty array, so getAmount gives 0 and every level fails
            // Check.
            return new int[] {};
        }

        public int getPrice(int type, int level) {
            if (Check(type, level)) {
                return getArrayByType(type)[level];
            }

            // Out-of-range levels or types cost 100000, e.g. getPrice(1, 14), since the engine
            // table ends at index 13.
            return 100000;
        }

        private bool Check(int type, int id) {
            if (id >= 0 && id < getAmount(type))
                return true;
            Debug.Log("check was not passed. ID=" + id);
            return false;
        }
    }
}
