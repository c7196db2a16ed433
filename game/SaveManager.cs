/*
 * Keeps a persistent key–value store of ints and strings in memory and mirrors it to two binary
 * files under the game's SavesDir folder. Every getter and setter first calls LoadGame. Setters
 * then call SaveGame, which writes a primary copy, a backup copy and a weekday copy in the daily
 * subfolder. Loading prefers the primary copy and refreshes the backup from it. If the primary
 * cannot be read, it falls back to the backup and tries once per session to rewrite the primary.
 * saveDelay and loadDelay skip the disk while they are above zero. Both are set to 1 after each
 * real save or load.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using System;

public static class SaveManager
{
    /// <summary>
    /// Created on demand by TryInit.
    /// </summary>
    public static PersistentGameController gameController;
    public static float saveDelay = 0;
    public static float loadDelay = 0;

    private static Dictionary<string, int> intValues = new Dictionary<string, int>();
    private static Dictionary<string, string> stringValues = new Dictionary<string, string>();

    /// <summary>
    /// False until the first save has loaded the stored values. This keeps an early SaveGame from
    /// overwriting the files with empty dictionaries.
    /// </summary>
    private static bool firstLoad = false;

    /// <summary>
    /// Limits the backup-to-primary restore and its popup to one attempt per session.
    /// </summary>
    public static bool triedRestoringFromFileTwo = false;

    public static bool fileTwoCorrupted = false;
    public static bool directoryExistsBeforeLoad = false;

    private static void TryInit()
    {
        if (gameController == null)
            gameController = Helpers.CreateInstance<PersistentGameController>("PersistentGameController");
    }

    public static string GetSavesPath()
    {
        string path = Application.dataPath + "/SavesDir";
        return path;
    }

    public static string GetIncrementalBackupSavesPath()
    {
        string path = Application.dataPath + "/SavesDir/daily";
        return path;
    }


    /// <summary>
    /// fileNum 0 selects axesInts.sav, any positive number selects backup_axesInts.sav, and -1
    /// selects a file in the daily folder prefixed with the current weekday, for example
    /// Monday_axesInts.sav. This gives seven rotating copies. Any other negative number falls back
    /// to the primary path.
    /// </summary>
    public static string GetIntsPath(int fileNum)
    {
        string extraName = string.Empty;
        if (fileNum > 0)
            extraName = "backup_";
        if(fileNum == -1)
            return GetIncrementalBackupSavesPath() + string.Format("/{0}_axesInts.sav", System.DateTime.Now.DayOfWeek.ToString());
        return GetSavesPath() + string.Format("/{0}axesInts.sav", extraName);
    }

    public static string GetStringsPath(int fileNum)
    {
        string extraName = string.Empty;
        if (fileNum > 0)
            extraName = "backup_";
        if (fileNum == -1)
            return GetIncrementalBackupSavesPath() + string.Format("/{0}_axesStrings.sav", System.DateTime.Now.DayOfWeek.ToString());
        return GetSavesPath() + string.Format("/{0}axesStrings.sav", extraName);
    }

    /// <summary>
    /// Both folders are created before writing, because WriteFile does not create them.
    /// </summary>
    public static void SaveGame()
    {
        if (!firstLoad)
        {
            LoadGame();
            firstLoad = true;
        }

        TryInit();

        if (saveDelay > 0)
            return;

        Directory.CreateDirectory(GetSavesPath());
        Directory.CreateDirectory(GetIncrementalBackupSavesPath());

        WriteFile(0);
        WriteFile(1);
        WriteFile(-1);

        saveDelay = 1f;
    }

    private static bool WriteFile(int fileNum)
    {
        return WriteFile(SaveManager.GetIntsPath(fileNum), SaveManager.GetStringsPath(fileNum));
    }

    /// <summary>
    /// Each file is a plain run of pairs written by BinaryWriter. Keys and string values are
    /// length-prefixed strings, and ints take 4 bytes. The ints file is deleted and fully written
    /// before the strings file is touched. Any exception is logged and makes the result false.
    /// </summary>
    private static bool WriteFile(string intsPath, string stringsPath)
    {
        FileStream intsFileStream = null;
        BinaryWriter intsBinaryWriter = null;
        FileStream stringsFileStream = null;
        BinaryWriter stringsBinaryWriter = null;
        bool successful = true;

        try
        {
            File.Delete(intsPath);

            intsFileStream = File.OpenWrite(intsPath);
            intsBinaryWriter = new BinaryWriter(intsFileStream);

            foreach (var pair in intValues)
            {
                intsBinaryWriter.Write(pair.Key);
                intsBinaryWriter.Write(pair.Value);
            }

            intsBinaryWriter.Close();
            intsFileStream.Close();

            File.Delete(stringsPath);

            stringsFileStream = File.OpenWrite(stringsPath);
            stringsBinaryWriter = new BinaryWriter(stringsFileStream);

            foreach (var pair in stringValues)
            {
                stringsBinaryWriter.Write(pair.Key);
                stringsBinaryWriter.Write(pair.Value);
            }

            stringsBinaryWriter.Close();
            stringsFileStream.Close();
        }
        catch (Exception e)
        {
            Debug.Log(e);
            successful = false;
        }
        finally
        {
            if (intsFileStream != null)
                intsFileStream.Close();
            if (intsBinaryWriter != null)
                intsBinaryWriter.Close();
            if (stringsFileStream != null)
                stringsFileStream.Close();
            if (stringsBinaryWriter != null)
                stringsBinaryWriter.Close();
        }

        return successful;
    }

    /// <summary>
    /// When no save files exist yet, the primary check fails. ReadFile(1) then succeeds with empty
    /// dictionaries, because a missing file is not an error, and the primary is written from them.
    /// The restore popups appear only if SavesDir already existed before this call, so a first run
    /// stays silent. If even the backup read throws, a popup offers to quit the application.
    /// </summary>
    public static void LoadGame()
    {
        TryInit();

        if (loadDelay > 0 || saveDelay > 0)
            return;

        bool directoryExisted = Directory.Exists(SaveManager.GetSavesPath());

        Directory.CreateDirectory(GetSavesPath());

        if (File.Exists(GetIntsPath(0)) && File.Exists(GetStringsPath(0)) && ReadFile(0))
        {
            // A good primary read is copied over the backup, so the backup always holds the last
            // readable state.
            WriteFile(1);
        }
        else if (ReadFile(1))
        {
            if (!triedRestoringFromFileTwo)
            {
                triedRestoringFromFileTwo = true;
                if (WriteFile(0))
                {
                    if (directoryExisted)
                        PopupManager.Instance.ShowPopupOneButton("Normal file could not be read, restored from backup.");
                }
                else
                {
                    if (directoryExisted)
                        PopupManager.Instance.ShowPopupOneButton("Normal save file could not be read, backup loaded but could not be retored." +
                            " Please make sure your save files are not open.\n\nIf you have done this, restart your system and try again, or contact support at support@studio.example.", Application.Quit);
                }
            }
        }
        else
            PopupManager.Instance.ShowPopupOneButton("Normal file and backup save files could not be read, please make sure your save files are not open." +
                "\n\nIf you have done this, restart your system and try again, or contact support at support@studio.example.", Application.Quit);

        loadDelay = 1f;
    }

    private static bool ReadFile(int fileNum)
    {
        return ReadFile(SaveManager.GetIntsPath(fileNum), SaveManager.GetStringsPath(fileNum));
    }

    /// <summary>
    /// Both dictionaries are cleared first, so a read that fails partway leaves only the pairs read
    /// so far. When a key appears more than once, the first value is kept. A file that does not
    /// exist is skipped and still counts as success.
    /// </summary>
    private static bool ReadFile(string intsPath, string stringsPath)
    {
        FileStream fileStream = null;
        BinaryReader binaryReader = null;
        bool successful = true;

        try
        {
            Directory.CreateDirectory(GetSavesPath());
            intValues.Clear();
            stringValues.Clear();
            if (File.Exists(intsPath))
            {
                fileStream = File.OpenRead(intsPath);
                binaryReader = new BinaryReader(fileStream);

                bool atEnd = false;
                while (!atEnd)
                {
                    // PeekChar returns -1 at end of stream, which ends the pair loop.
                    if (binaryReader.PeekChar() == -1)
                        atEnd = true;
                    else
                    {
                        string key = binaryReader.ReadString();
                        int value = binaryReader.ReadInt32();
                        if (!intValues.ContainsKey(key))
                            intValues.Add(key, value);
                    }
                }

                fileStream.Close();
                binaryReader.Close();
            }

            if (File.Exists(stringsPath))
            {
                fileStream = File.OpenRead(stringsPath);
                binaryReader = new BinaryReader(fileStream);

                bool atEnd = false;
                while (!atEnd)
                {
                    if (binaryReader.PeekChar() == -1)
                        atEnd = true;
                    else
                    {
                        string key = binaryReader.ReadString();
                        string value = binaryReader.ReadString();
                        if (!stringValues.ContainsKey(key))
                            stringValues.Add(key, value);
                    }
                }

                fileStream.Close();
                binaryReader.Close();
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning(e);
            successful = false;
        }
        finally
        {
            if (fileStream != null)
                fileStream.Close();
            if (binaryReader != null)
                binaryReader.Close();
        }

        return successful;
    }



    #region convenience methods

    public static void SetInt(string key, int value)
    {
        LoadGame();

        if (intValues.ContainsKey(key))
            intValues[key] = value;
        else
            intValues.Add(key, value);

        SaveGame();
    }

    /// <summary>
    /// A key that is absent returns defaultValue, which is -1 unless one is given.
    /// </summary>
    public static int GetInt(string key, int defaultValue = -1)
    {
        LoadGame();

        if (intValues.ContainsKey(key))
            return intValues[key];

        return defaultValue;
    }

    public static void SetBool(string key, bool value)
    {
        LoadGame();

        if (intValues.ContainsKey(key))
            intValues[key] = (value ? 1 : 0);
        else
            intValues.Add(key, (value ? 1 : 0));

        SaveGame();
    }

    /// <summary>
    /// Bools are stored as 1 or 0 in the int table, and only a stored 1 reads as true.
    /// </summary>
    public static bool GetBool(string key, bool defaultValue = false)
    {
        LoadGame();

        if (intValues.ContainsKey(key))
            return intValues[key] == 1;

        return defaultValue;
    }

    public static void SetString(string key, string value)
    {
        LoadGame();

        if (stringValues.ContainsKey(key))
            stringValues[key] = value;
        else
            stringValues.Add(key, value);

        SaveGame();
    }

    public static string GetString(string key, string defaultValue = "")
    {
        LoadGame();

        if (stringValues.ContainsKey(key))
            return stringValues[key];

        return defaultValue;
    }

    /// <summary>
    /// True if the key exists in either table.
    /// </summary>
    public static bool HasKey(string key)
    {
        LoadGame();

        return intValues.ContainsKey(key) || stringValues.ContainsKey(key);
    }

    /// <summary>
    /// firstLoad is set to true so SaveGame does not reload the old files and bring back the
    /// cleared values before writing the empty store.
    /// </summary>
    public static void DeleteAll()
    {
        intValues.Clear();
        stringValues.Clear();
        firstLoad = true;

        SaveGame();
    }

    #endregion
}
