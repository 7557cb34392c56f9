/*
 * Maps lane numbers to road x positions. getLineX gives five pickup lanes 4 units apart, from −8
 * to 8, and 0 for any other number. getLineB gives four car lanes, picks a random one of 1..4 when
 * line is below 1, and returns 8 for 5 and above.
 */
using UnityEngine;

public class roadLines {

    // Линии для дороги для объектов
    public static float getLineX(int line)
    {
        float pX = 0;
        switch (line) {
            case 1:
                pX = -8;
                break;
            case 2:
                pX = -4;
                break;
            case 3:
                pX = 0;
                break;
            case 4:
                pX = 4;
                break;
            case 5:
                pX = 8;
                break;
            default:
                pX = 0;
                break;
        }

        return pX;
    }

    // Линии для дороги для машин
    public static float getLineB(int line = -1)
    {
        float pX = 0;

        if (line < 1) {
            // The int range excludes its upper bound, so the random lane is 1 to 4.
            line = Random.Range(1, 5);
        }

        switch (line) {
            case 1:
                pX = -5.925f;
                break;
            case 2:
                pX = -2;
                break;
            case 3:
                pX = 2;
                break;
            case 4:
                pX = 5.925f;
                break;
            default:
                pX = 8;
                break;
        }

        return pX;
    }

}
