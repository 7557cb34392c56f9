/*
 * Keeps an int only in transformed form: each write of Value draws a new random multiplier (1 to
 * 19) and offset and stores value*multiply+plus, and each read reverses it, returning 0 for
 * results below -1.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;

public class CryptoInt {

    private int multiply;       // rnd
    private int plus;           // rnd
    private int encoded;        // Value*multiply + plus

    public CryptoInt(int value = 0) {
        Value = value;
    }

    public void Randomize() {
        multiply = UnityEngine.Random.Range(1, 20);
        plus = UnityEngine.Random.Range(-500000, 500000);
    }

    public int Value {
        get {
            int decoded = (encoded - plus) / multiply;
            return (decoded < -1) ? 0 : decoded;
        }
        set {
            Randomize();
            encoded = value * multiply + plus;
        }
    }
}
