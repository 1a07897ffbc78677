/*
 * Static accessors that persist match settings in PlayerPrefs under fixed keys: a 2v2 flag, a
 * tournament 2v2 flag, the selected game mode as its enum integer, a practice-done flag and a
 * read-only skills flag. Every setter calls PlayerPrefs.Save right away so the value survives a
 * restart.
 */
using UnityEngine;

public class GameHelper : MonoBehaviour {

    public static bool Is2v2()
    {
        // A key that was never set reads as 0, so this is false until Set2v2 stores a nonzero
        // value.
        return PlayerPrefs.GetInt("2v2") == 1;
    }

    public static void Set2v2(int val)
    {
        // Any nonzero input is stored as 1, so Set2v2(5) stores 1 and the equality check in Is2v2
        // still holds.
        if (val != 0)
            val = 1;
        PlayerPrefs.SetInt("2v2", val);
        PlayerPrefs.Save();
    }

    public static bool Is2v2T()
    {
        return PlayerPrefs.GetInt("tournament2v2") == 1;
    }

    public static void Set2v2T(int val)
    {
        if (val != 0)
            val = 1;
        PlayerPrefs.SetInt("tournament2v2", val);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Only true when the stored mode is Tournament's position in GameModeScript.GameMode.
    /// </summary>
    public static bool IsTournament()
    {
        return PlayerPrefs.GetInt("mode") == (int)GameModeScript.GameMode.Tournament;
    }

    public static void SetGameMode(GameModeScript.GameMode mode)
    {
        PlayerPrefs.SetInt("mode", (int)mode);
        PlayerPrefs.Save();
    }

    public static GameModeScript.GameMode GetGameMode()
    {
        // With no stored mode this reads 0, which casts to Quick.
        return (GameModeScript.GameMode)PlayerPrefs.GetInt("mode");
    }

    public static bool BoughtMax()
    {
        return PlayerPrefs.GetInt("SkillsMAX") == 1;
    }

    public static bool IsPractice()
    {
        return PlayerPrefs.GetInt("mode") == (int)GameModeScript.GameMode.Practice;
    }

    public static bool HadPractice()
    {
        return PlayerPrefs.GetInt("hadPractice") == 1;
    }

    public static void SetPractice(int status)
    {
        // The status is stored as given, with no normalisation, so only 1 makes HadPractice true.
        PlayerPrefs.SetInt("hadPractice", status);
        PlayerPrefs.Save();
    }
}
