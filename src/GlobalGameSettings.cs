/*
 * Static fields for sound, fullscreen, gun names and per-gun upgrades, which keep their values
 * across scene loads for the application's lifetime.
 */
using UnityEngine;

public static class GlobalGameSettings
{
    //Sound Settings
    public static bool isSoundActive;

    //Screen Settings
    public static bool isFullScreenActive;

    public static string[] AllGunNames = new string[3];

    public static int[] KalinovUpgrades = new int[3];

    public static int[] AUSUpgrades = new int[3];

    public static int[] BuckUpgrades = new int[3];

    public static bool changed = false;
}
