/*
 * Moves the settings and common data files from the root of Application.persistentDataPath into
 * subfolders, after creating the folder layout. Init must run CheckAndCreateDirectory first: it
 * creates the SettingData, CommonData and SaveData folders and returns the first two paths through
 * out parameters. Each move copies the old file only when no file exists at the new path, then
 * deletes the old file in either case, so a file already at the new location is kept.
 */
using UnityEngine;
using System.IO;
using System.Text;

namespace ZaldaLia
{
public static class FileManagerForTrial
{
    /// <summary>
    /// 「Application.persistentDataPath」にある古いデータを、「/ZaldaLia」以下に移動する(もしデータがなければ作成する)
    /// </summary>
    public static void  Init()
    {
        string settingDataDirectoryPath, commonDataDirectoryPath;
        // The out parameters return the two target folders that the following moves use.
        CheckAndCreateDirectory(out settingDataDirectoryPath, out commonDataDirectoryPath);
        ModefySettingData     (settingDataDirectoryPath);
        ModefyCommonData      (commonDataDirectoryPath);
    }

    /// <summary>
    /// セーブデータを保存するフォルダがなければ作る
    /// </summary>
    /// <param name="settingDataDirectoryPath"></param>
    /// <param name="commonDataDirectoryPath"></param>
    private static void CheckAndCreateDirectory(out string settingDataDirectoryPath, out string commonDataDirectoryPath)
    {
        // n個目のセーブデータを保存するフォルダを作る
        var gameDataPath = GetZaldaLiaDirectoryPath() ?? "";
        // GetZaldaLiaDirectoryPath returns an empty string when the path has one segment, and
        // Directory.CreateDirectory throws on an empty path.
        if(!Directory.Exists(gameDataPath))
        {
            Directory.CreateDirectory(gameDataPath);
        }
        if(!Directory.Exists(Application.persistentDataPath))
        {
            // The parent is created before its subfolders below.
            Directory.CreateDirectory(Application.persistentDataPath);
        }
        settingDataDirectoryPath = Application.persistentDataPath + "/SettingData";
        if (!Directory.Exists(settingDataDirectoryPath))
        {
            Directory.CreateDirectory(settingDataDirectoryPath);
        }
        commonDataDirectoryPath = Application.persistentDataPath + "/CommonData";
        if (!Directory.Exists(commonDataDirectoryPath))
        {
            Directory.CreateDirectory(commonDataDirectoryPath);
        }
        // SaveData is created here, but its path is not returned to Init.
        var dataPath = Application.persistentDataPath + "/SaveData";
        if(!Directory.Exists(dataPath))
        {
            Directory.CreateDirectory(dataPath);
        }
    }

    /// <summary>
    /// 処理する度にセーブデータの保存場所を変える可能性を考慮して一旦記述しておく(だからZaldaLiaだけ返すのではなく、最終的な場所を返すことにする)
    /// NOTE:　ここの記述はLinux&Windowsしかカバーしないかも！！
    /// </summary>
    /// <returns></returns>
    private static string GetZaldaLiaDirectoryPath()
    {
        // Drops the last segment, e.g. "/home/u/.config/ZaldaLia/Game" gives
        // "/home/u/.config/ZaldaLia", with no trailing slash.
        string[] pathArray = (Application.persistentDataPath ?? "").Split("/");
        var sb = new System.Text.StringBuilder();
        // A leading "/" gives an empty first segment, so "/a/b" splits into "", "a", "b"; the loop
        // appends "/" then "a" and returns "/a".
        for (int i = 0; i < pathArray.Length - 1; i++)
        {
            if (i != pathArray.Length - 2)
                sb.Append(pathArray[i] + "/");
            else
                sb.Append(pathArray[i] ?? "");
        }

        return sb.ToString();
    }

    /// <summary>
    /// 設定データを「Application.persistentDataPath」から「/ZaldaLia」以下に移動する
    /// </summary>
    private static void ModefySettingData(string settingDataDirectoryPath)
    {
        var oldPath = Application.persistentDataPath + "/.settingdata.bytes";
        var newPath = settingDataDirectoryPath + "/.settingdata.bytes";

        if (File.Exists(oldPath))
        {
            if (!File.Exists(newPath))
            {
                // overwrite is false, and the Exists check above keeps this call from meeting an
                // existing file.
                File.Copy(oldPath, newPath, false);
            }
            // Runs even when the new file already exists, so the old copy is dropped and the file
            // at the new location wins.
            File.Delete(oldPath);
        }
    }

    /// <summary>
    /// 設定データを「Application.persistentDataPath」から「/ZaldaLia」以下に移動する
    /// </summary>
    private static void ModefyCommonData(string commonDataDirectoryPath)
    {
        // Follows the same copy-then-delete rule as the settings file.
        var oldPath = Application.persistentDataPath + "/.commondata.bytes";
        var newPath = commonDataDirectoryPath + "/.commondata.bytes";

        if (File.Exists(oldPath))
        {
            if (!File.Exists(newPath))
            {
                File.Copy(oldPath, newPath, false);
            }
            File.Delete(oldPath);
        }
    }

    /// <summary>
    /// Calls to this method are removed from builds where UNITY_EDITOR is not defined.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    private static void Debugger(string str)
    {
        Debug.Log(str);
    }
}

}
