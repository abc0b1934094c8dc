// Stand-in for the phone's share sheet that Test hands a screenshot and its text to: it prints
// what would be shared.
using System;

public static class NativeShare
{
    public static void Share(string text, string filePath)
    {
        Console.WriteLine("[share] " + text + " + " + filePath);
    }
}
