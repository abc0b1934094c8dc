/*
 * Provides helpers for random integers, ID strings and clamping; generateRandomNumber keeps its
 * last result in a shared static field.
 */
using UnityEngine;
using System;

public class Helper
{
 
    private static int lastRandomNumber;
    /// <summary>
    /// Draws again until the value differs from the previous result of any call. The max is
    /// exclusive, and because the field starts at 0, the first call never returns 0.
    /// </summary>
    public static int generateRandomNumber(int min, int max)
    {

        int n = UnityEngine.Random.Range(min, max);
        if (n == lastRandomNumber)
        {
            return generateRandomNumber(min, max);
        }
        else
        {
            lastRandomNumber = n;
            return n;
        }
    }

    public string uniqueID()
    {
        int first = UnityEngine.Random.Range(0, 1000000);
        int second = UnityEngine.Random.Range(0, 1000000);
        return "" + first + second;
    }

    public static int Clamp(int value, int min, int max)
    {
        if (value < min)
        {
            return min;
        }
        else if (value > max)
        {
            return max;
        }
        else
        {
            return value;
        }
    }
}
