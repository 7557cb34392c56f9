using UnityEngine;
using System;
using System.Security.Cryptography;

public class CryptoInt {

    private int multiply;       // rnd
    private int plus;           // rnd
    private int v;               // X = v*multiply + plus

    public CryptoInt(int value = 0) {
        EVR = value;
    }

    public void Randomize() {
        multiply = UnityEngine.Random.Range(1, 20);
        plus = UnityEngine.Random.Range(-500000, 500000);
    }

    public int EVR {
        get {
            int o = (v - plus) / multiply;
            return (o < -1) ? 0 : o;
        }
        set {
            // Each write draws new factors: value 7, multiply 3, plus 100 stores 121, and reading
            // gives (121-100)/3 = 7.
            Randomize();
            v = value * multiply + plus;
        }
    }
}
