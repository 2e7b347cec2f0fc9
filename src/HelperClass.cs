/*
 * Static helpers for three jobs: working out monster rarity and lookup lists from the one-digit
 * prefix of ids in MonsterParameterLocalData, attaching per-species particle prefabs to named
 * anchor transforms of a monster, and appending timestamped lines to text log files. The lookups
 * index the local data with true for genus and false for species, and the genus/species rarity
 * overloads add the two digits and pass the sum to GetMonsterRarity(int). Each log writer calls
 * CreateLogDirectory before opening its file in append mode. The error writers also copy their
 * line into a shared ErrorNotificationLog file, and the signature check reports failures through
 * one of those error writers.
 */
using System.Security.Cryptography;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Every member is static and the class keeps no fields, so calls need no set-up beyond the
/// singletons they read: MonsterParameterLocalData, CurrentPlayer and OptionSetting.
/// </summary>
public class HelperClass
{
    public static float MonsterBodyCameraRange(MonsterGenus genus)
    {

        // Reads the monsterRatio of the genus entry; passing true selects genus data here, as in
        // every genus lookup in this class.
        return MonsterParameterLocalData.Instance.GetLocalData(true, (int)genus).monsterRatio;
    }

    public static Rarity GetMonsterRarity(MonsterGenus genus, MonsterSpecies species)
    {
        // The first character of each id is read as a digit, and the genus and species digits are
        // added. For example, a genus id starting with 3 and a species id starting with 4 give 7,
        // which maps to Rare. An id whose first character is not a digit makes int.Parse throw
        // FormatException.
        int rarityInt = int.Parse(MonsterParameterLocalData.Instance.GetLocalData(true, (int)genus).id.Substring(0, 1));
        rarityInt += int.Parse(MonsterParameterLocalData.Instance.GetLocalData(false, (int)species).id.Substring(0, 1));
        return GetMonsterRarity(rarityInt);
    }

    public static Rarity GetMonsterRarity(string genusString, string speciesString)
    {
        // Same digit sum as the enum overload, but taken straight from id strings the caller
        // already has, with no local-data lookup.
        int rarityInt = int.Parse(genusString.Substring(0, 1));
        rarityInt += int.Parse(speciesString.Substring(0, 1));
        return GetMonsterRarity(rarityInt);
    }

    public static Rarity GetMonsterRarity(int rarityInt)
    {
        Rarity rarity;

        // The branches are tried in order, so each band is the range above the previous limit: 0–2
        // Beginner, 3–4 Common, 5–6 Uncommon, 7–8 Rare, 9–10 SuperRare, 11–12 UltraRare, exactly
        // 13 Epic, 14 and up Legendary. Two single digits sum to at most 18.
        if (rarityInt <= 2)
        {
            rarity = Rarity.Beginner;
        }
        else if (rarityInt <= 4)
        {
            rarity = Rarity.Common;
        }
        else if (rarityInt <= 6)
        {
            rarity = Rarity.Uncommon;
        }
        else if (rarityInt <= 8)
        {
            rarity = Rarity.Rare;
        }
        else if (rarityInt <= 10)
        {
            rarity = Rarity.SuperRare;
        }
        else if (rarityInt <= 12)
        {
            rarity = Rarity.UltraRare;
        }
        else if (rarityInt <= 13)
        {
            rarity = Rarity.Epic;
        }
        else
        {
            rarity = Rarity.Legendary;
        }

        return rarity;
    }

    public static List<MonsterGenus> GetMonsterGenusInRarityList(string rarityString)
    {
        List<MonsterGenus> returnList = new List<MonsterGenus>();
        // The loop index is used both as the local-data index and as the enum value. This assumes
        // the enum values run 0..n-1 in the same order as the genus table.
        int indexRange = Enum.GetNames(typeof(MonsterGenus)).Length;

        for (int i = 0; i < indexRange; i++)
        {
            MonsterAttribute tempAttribute = MonsterParameterLocalData.Instance.GetLocalData(true, i);

            // The left side is a one-character string. A one-character rarityString therefore
            // matches only ids whose first character equals it, and a longer rarityString matches
            // nothing.
            if (tempAttribute.id.Substring(0, 1).Contains(rarityString))
            {
                returnList.Add((MonsterGenus)i);
            }
        }

        return returnList;
    }

    public static List<MonsterSpecies> GetMonsterSpeciesInRarityList(string rarityString)
    {
        List<MonsterSpecies> returnList = new List<MonsterSpecies>();
        // Species version of the genus scan above; it relies on the same assumption that the
        // species enum values and table indices line up.
        int indexRange = Enum.GetNames(typeof(MonsterSpecies)).Length;

        for (int i = 0; i < indexRange; i++)
        {
            MonsterAttribute tempAttribute = MonsterParameterLocalData.Instance.GetLocalData(false, i);

            if (tempAttribute.id.Substring(0, 1).Contains(rarityString))
            {
                returnList.Add((MonsterSpecies)i);
            }
        }

        return returnList;
    }

    public static List<MonsterGenus> GetMonsterGenusInRarityListIncludeLower(int rarityInt)
    {
        List<MonsterGenus> returnList = new List<MonsterGenus>();
        int indexRange = Enum.GetNames(typeof(MonsterGenus)).Length;

        for (int i = 0; i < indexRange; i++)
        {
            MonsterAttribute tempAttribute = MonsterParameterLocalData.Instance.GetLocalData(true, i);

            // Includes every genus whose prefix digit is at or below the limit. For example,
            // rarityInt 3 keeps ids starting with 0, 1, 2 or 3.
            if (int.Parse(tempAttribute.id.Substring(0, 1)) <= rarityInt)
            {
                returnList.Add((MonsterGenus)i);
            }
        }

        return returnList;
    }

    public static List<MonsterSpecies> GetMonsterSpeciesInRarityListIncludeLower(int rarityInt)
    {
        List<MonsterSpecies> returnList = new List<MonsterSpecies>();
        int indexRange = Enum.GetNames(typeof(MonsterSpecies)).Length;

        for (int i = 0; i < indexRange; i++)
        {
            MonsterAttribute tempAttribute = MonsterParameterLocalData.Instance.GetLocalData(false, i);

            // Species counterpart of the inclusive filter. A non-digit first character in any
            // entry makes the whole scan throw.
            if (int.Parse(tempAttribute.id.Substring(0, 1)) <= rarityInt)
            {
                returnList.Add((MonsterSpecies)i);
            }
        }

        return returnList;
    }

    public static void AssignMonsterParticle(Monster targetMonster)
    {
        // Uses the monster's own GameObject and species, so the particle choice follows the
        // species entry rather than the genus.
        AssignMonsterParticle(targetMonster.gameObject, targetMonster.species);
    }

    public static void AssignMonsterParticle(GameObject targetMonster, MonsterSpecies species)
    {
        MonsterAttribute tempData = MonsterParameterLocalData.Instance.GetLocalData(false, (int)species);

        // With no species entry there are no prefabs to place, so existing particles on the
        // anchors are left untouched.
        if (tempData == null)
        {
            return;
        }

        // GetComponentsInChildren returns an array built before the loop starts. Instances created
        // inside the loop are therefore not visited again. The array also includes the root
        // transform itself.
        foreach (Transform item in targetMonster.GetComponentsInChildren<Transform>())
        {
            // Anchor names are matched case-insensitively, and the branches are tested in order. A
            // name containing both "s_par" and "m_par" is handled only as a small anchor.
            if (item.name.ToLower().Contains("s_par") == true)
            {
                if (item.childCount > 0)
                {
                    // Clears any ParticleSystem objects already under the anchor so repeated calls
                    // replace effects instead of stacking them. Unity's Object.Destroy takes
                    // effect at the end of the frame.
                    foreach (ParticleSystem particleItem in item.GetComponentsInChildren<ParticleSystem>())
                    {
                        UnityEngine.Object.Destroy(particleItem.gameObject);
                    }
                }

                // The growth stage comes from the monster root's name, not the anchor's. "baby" is
                // checked first, then "juvenile", then "adult". If the matching stage has no
                // prefab, later stages are not tried, and the anchor is simply left empty after
                // the clear.
                if (targetMonster.name.ToLower().Contains("baby") == true && tempData.particleSmallBaby != null)
                {
                    GameObject tempGo = (GameObject)UnityEngine.Object.Instantiate(tempData.particleSmallBaby);
                    // Parents the instance to the anchor and zeroes its local offset, rotation and
                    // scale. This makes the effect sit exactly on the anchor and follow it.
                    tempGo.transform.parent = item;
                    tempGo.transform.localPosition = Vector3.zero;
                    tempGo.transform.localEulerAngles = Vector3.zero;
                    tempGo.transform.localScale = Vector3.one;
                    // Puts the instance on the monster's layer so it renders under the same camera
                    // culling as the monster.
                    NGUITools.SetLayer(tempGo, targetMonster.layer);
                }
                else if (targetMonster.name.ToLower().Contains("juvenile") == true && tempData.particleSmallJuvenile != null)
                {
                    GameObject tempGo = (GameObject)UnityEngine.Object.Instantiate(tempData.particleSmallJuvenile);
                    tempGo.transform.parent = item;
                    tempGo.transform.localPosition = Vector3.zero;
                    tempGo.transform.localEulerAngles = Vector3.zero;
                    tempGo.transform.localScale = Vector3.one;
                    NGUITools.SetLayer(tempGo, targetMonster.layer);
                }
                else if (targetMonster.name.ToLower().Contains("adult") == true && tempData.particleSmallAdult != null)
                {
                    GameObject tempGo = (GameObject)UnityEngine.Object.Instantiate(tempData.particleSmallAdult);
                    tempGo.transform.parent = item;
                    tempGo.transform.localPosition = Vector3.zero;
                    tempGo.transform.localEulerAngles = Vector3.zero;
                    tempGo.transform.localScale = Vector3.one;
                    NGUITools.SetLayer(tempGo, targetMonster.layer);
                }
            }
            else if (item.name.ToLower().Contains("m_par") == true)
            {
                // Medium anchors follow the same clear-then-instantiate steps as the small ones,
                // using the medium prefabs for each stage.
                if (item.childCount > 0)
                {
                    foreach (ParticleSystem particleItem in item.GetComponentsInChildren<ParticleSystem>())
                    {
                        UnityEngine.Object.Destroy(particleItem.gameObject);
                    }
                }

                if (targetMonster.name.ToLower().Contains("baby") == true && tempData.particleMediumBaby != null)
                {
                    GameObject tempGo = (GameObject)UnityEngine.Object.Instantiate(tempData.particleMediumBaby);
                    tempGo.transform.parent = item;
                    tempGo.transform.localPosition = Vector3.zero;
                    tempGo.transform.localEulerAngles = Vector3.zero;
                    tempGo.transform.localScale = Vector3.one;
                    NGUITools.SetLayer(tempGo, targetMonster.layer);
                }
                else if (targetMonster.name.ToLower().Contains("juvenile") == true && tempData.particleMediumJuvenile != null)
                {
                    GameObject tempGo = (GameObject)UnityEngine.Object.Instantiate(tempData.particleMediumJuvenile);
                    tempGo.transform.parent = item;
                    tempGo.transform.localPosition = Vector3.zero;
                    tempGo.transform.localEulerAngles = Vector3.zero;
                    tempGo.transform.localScale = Vector3.one;
                    NGUITools.SetLayer(tempGo, targetMonster.layer);
                }
                else if (targetMonster.name.ToLower().Contains("adult") == true && tempData.particleMediumAdult != null)
                {
                    GameObject tempGo = (GameObject)UnityEngine.Object.Instantiate(tempData.particleMediumAdult);
                    tempGo.transform.parent = item;
                    tempGo.transform.localPosition = Vector3.zero;
                    tempGo.transform.localEulerAngles = Vector3.zero;
                    tempGo.transform.localScale = Vector3.one;
                    NGUITools.SetLayer(tempGo, targetMonster.layer);
                }
            }
            else if (item.name.ToLower().Contains("l_par") == true)
            {
                // Large anchors repeat the pattern with the large prefabs.
                if (item.childCount > 0)
                {
                    foreach (ParticleSystem particleItem in item.GetComponentsInChildren<ParticleSystem>())
                    {
                        UnityEngine.Object.Destroy(particleItem.gameObject);
                    }
                }

                if (targetMonster.name.ToLower().Contains("baby") == true && tempData.particleLargeBaby != null)
                {
                    GameObject tempGo = (GameObject)UnityEngine.Object.Instantiate(tempData.particleLargeBaby);
                    tempGo.transform.parent = item;
                    tempGo.transform.localPosition = Vector3.zero;
                    tempGo.transform.localEulerAngles = Vector3.zero;
                    tempGo.transform.localScale = Vector3.one;
                    NGUITools.SetLayer(tempGo, targetMonster.layer);
                }
                else if (targetMonster.name.ToLower().Contains("juvenile") == true && tempData.particleLargeJuvenile != null)
                {
                    GameObject tempGo = (GameObject)UnityEngine.Object.Instantiate(tempData.particleLargeJuvenile);
                    tempGo.transform.parent = item;
                    tempGo.transform.localPosition = Vector3.zero;
                    tempGo.transform.localEulerAngles = Vector3.zero;
                    tempGo.transform.localScale = Vector3.one;
                    NGUITools.SetLayer(tempGo, targetMonster.layer);
                }
                else if (targetMonster.name.ToLower().Contains("adult") == true && tempData.particleLargeAdult != null)
                {
                    GameObject tempGo = (GameObject)UnityEngine.Object.Instantiate(tempData.particleLargeAdult);
                    tempGo.transform.parent = item;
                    tempGo.transform.localPosition = Vector3.zero;
                    tempGo.transform.localEulerAngles = Vector3.zero;
                    tempGo.transform.localScale = Vector3.one;
                    NGUITools.SetLayer(tempGo, targetMonster.layer);
                }
            }
            else if (item.name.ToLower() == "center")
            {
                // The "center" anchor must match the whole name exactly (case-insensitively),
                // unlike the other anchors, which match by substring.
                if (item.childCount > 0)
                {
                    foreach (ParticleSystem particleItem in item.GetComponentsInChildren<ParticleSystem>())
                    {
                        UnityEngine.Object.Destroy(particleItem.gameObject);
                    }
                }

                if (targetMonster.name.ToLower().Contains("baby") == true && tempData.particleNyanCatBaby != null)
                {
                    GameObject tempGo = (GameObject)UnityEngine.Object.Instantiate(tempData.particleNyanCatBaby);
                    tempGo.transform.parent = item;
                    tempGo.transform.localPosition = Vector3.zero;
                    tempGo.transform.localEulerAngles = Vector3.zero;
                    tempGo.transform.localScale = Vector3.one;
                    NGUITools.SetLayer(tempGo, targetMonster.layer);
                }
                else if (targetMonster.name.ToLower().Contains("juvenile") == true && tempData.particleNyanCatJuvenile != null)
                {
                    GameObject tempGo = (GameObject)UnityEngine.Object.Instantiate(tempData.particleNyanCatJuvenile);
                    tempGo.transform.parent = item;
                    tempGo.transform.localPosition = Vector3.zero;
                    tempGo.transform.localEulerAngles = Vector3.zero;
                    tempGo.transform.localScale = Vector3.one;
                    NGUITools.SetLayer(tempGo, targetMonster.layer);
                }
                else if (targetMonster.name.ToLower().Contains("adult") == true && tempData.particleNyanCatAdult != null)
                {
                    GameObject tempGo = (GameObject)UnityEngine.Object.Instantiate(tempData.particleNyanCatAdult);
                    tempGo.transform.parent = item;
                    tempGo.transform.localPosition = Vector3.zero;
                    tempGo.transform.localEulerAngles = Vector3.zero;
                    tempGo.transform.localScale = Vector3.one;
                    NGUITools.SetLayer(tempGo, targetMonster.layer);
                }
            }
            else if (item.name.ToLower().Contains("emotion_emit") == true && tempData.particleHalo != null)
            {
                // The halo is checked for null in the branch condition. When the halo prefab is
                // missing, the existing particles under "emotion_emit" are not cleared. Unlike the
                // other anchors, the halo is not chosen by growth stage.
                if (item.childCount > 0)
                {
                    foreach (ParticleSystem particleItem in item.GetComponentsInChildren<ParticleSystem>())
                    {
                        UnityEngine.Object.Destroy(particleItem.gameObject);
                    }
                }

                GameObject tempGo = (GameObject)UnityEngine.Object.Instantiate(tempData.particleHalo);
                tempGo.transform.parent = item;
                tempGo.transform.localPosition = Vector3.zero;
                tempGo.transform.localEulerAngles = Vector3.zero;
                tempGo.transform.localScale = Vector3.one;
                NGUITools.SetLayer(tempGo, targetMonster.layer);
            }
        }
    }

    public static string GetDateLogFormat()
    {
        // Uses the UTC date so the folder and file names do not depend on the server's time zone.
        // It gives eight digits: year, month, day.
        DateTime date = DateTime.UtcNow.Date;
        return date.ToString("yyyyMMdd");
    }

    public static void CreateLogDirectory(string path)
    {
        // Directory.CreateDirectory also creates any missing parent folders, so a fresh dated path
        // needs only this single call.
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
    }

    private static string ToLogFileNamePart(string value)
    {
        // A null value is returned as is; the string concatenation in the callers then treats it
        // as empty text.
        if (value == null)
        {
            return value;
        }

        char[] invalidChars = Path.GetInvalidFileNameChars();
        StringBuilder sb = new StringBuilder(value.Length);
        foreach (char c in value)
        {
            // Each character that is invalid in a file name becomes an underscore, so an id such
            // as "a/b" turns into "a_b" and cannot point the path into another folder.
            sb.Append(Array.IndexOf(invalidChars, c) >= 0 ? '_' : c);
        }
        return sb.ToString();
    }

    public static void WritePlayerLoginLog(string s, PlayerData data, string userName)
    {
        // All login lines for a day go to one shared file in that day's folder. The user name is
        // written only into the line, not the path.
        string path = "C:\\MonsterLog\\" + GetDateLogFormat() + "\\";
        CreateLogDirectory(path);

        string filePath = path + "PlayerLog_" + GetDateLogFormat() + "_Login.txt";

        // The append flag creates the file if needed and adds to the end otherwise. The using
        // block closes the file after each line so other writers can open it.
        using (StreamWriter sw = new StreamWriter(filePath, true))
        {
            // The timestamp uses DateTime's default string form for the current culture, so its
            // layout follows the machine's locale.
            sw.WriteLine("[" + DateTime.UtcNow + "] Username: " + userName + " ID: " + data.id + " IP: " + data.ip + " " + s);
        }
    }

    public static void WritePlayerLoginLogError(string s, PlayerData data, string userName)
    {
        string path = "C:\\MonsterLog\\" + GetDateLogFormat() + "\\";
        CreateLogDirectory(path);

        string filePath = path + "PlayerLog_" + GetDateLogFormat() + "_Login.txt";

        using (StreamWriter sw = new StreamWriter(filePath, true))
        {
            sw.WriteLine("[ERROR][" + DateTime.UtcNow + "] Username: " + userName + " ID: " + data.id + " IP: " + data.ip + " " + s);
        }

        // Records which log file holds the full entry. The notification file can then serve as one
        // index of errors pointing back to their source logs.
        string errorFilePathName = "PlayerLog_" + GetDateLogFormat() + "_Login.txt";
        path = "C:\\MonsterLog\\" + GetDateLogFormat() + "\\";
        CreateLogDirectory(path);

        // Every error writer in this class appends to this same notification file, whatever log it
        // came from.
        filePath = path + "ErrorNotificationLog_" + GetDateLogFormat() + "_Login.txt";

        using (StreamWriter sw = new StreamWriter(filePath, true))
        {
            sw.WriteLine(errorFilePathName + " [ERROR][" + DateTime.UtcNow + "] Username: " + userName + " ID: " + data.id + " IP: " + data.ip + " " + s);
        }
    }

    public static void WritePlayerLog(string s, PlayerData data)
    {
        string path = "C:\\MonsterLog\\" + GetDateLogFormat() + "\\";
        CreateLogDirectory(path);

        string filePath;
        // Only the file-name part is passed through ToLogFileNamePart; the prefix test below still
        // reads the raw login ID.
        string loginIDPart = ToLogFileNamePart(data.loginID);
        
        // Login IDs starting with "F" get a per-ID file named directly after the ID; all others
        // are filed with a "_Guest_" marker before the ID.
        if (data.loginID.StartsWith("F"))
        {
            filePath = path + "PlayerLog_" + GetDateLogFormat() + "_" + loginIDPart + ".txt";
        }
        else
        {
            filePath = path + "PlayerLog_" + GetDateLogFormat() + "_Guest_" + loginIDPart + ".txt";
        }
        
        using (StreamWriter sw = new StreamWriter(filePath, true))
        {
            sw.WriteLine("[" + DateTime.UtcNow + "] ID: " + data.id + " IP: " + data.ip + " " + s);
        }
    }

    public static void WritePlayerLogError(string s, PlayerData data)
    {
        string path = "C:\\MonsterLog\\" + GetDateLogFormat() + "\\";
        CreateLogDirectory(path);

        string errorFilePathName;
        string filePath;
        string loginIDPart = ToLogFileNamePart(data.loginID);

        if (data.loginID.StartsWith("F"))
        {
            filePath = path + "PlayerLog_" + GetDateLogFormat() + "_" + loginIDPart + ".txt";
            // Keeps the bare file name, without the folder, for the notification line written
            // after the main entry.
            errorFilePathName = "PlayerLog_" + GetDateLogFormat() + "_" + loginIDPart + ".txt";
        }
        else
        {
            filePath = path + "PlayerLog_" + GetDateLogFormat() + "_Guest_" + loginIDPart + ".txt";
            errorFilePathName = "PlayerLog_" + GetDateLogFormat() + "_Guest_" + loginIDPart + ".txt";
        }

        // The main per-player file is written first and the notification file second, so an
        // exception on the first write skips the notification.
        using (StreamWriter sw = new StreamWriter(filePath, true))
        {
            sw.WriteLine("[ERROR][" + DateTime.UtcNow + "] ID: " + data.id + " IP: " + data.ip + " " + s);
        }

        path = "C:\\MonsterLog\\" + GetDateLogFormat() + "\\";
        CreateLogDirectory(path);

        filePath = path + "ErrorNotificationLog_" + GetDateLogFormat() + "_Login.txt";

        using (StreamWriter sw = new StreamWriter(filePath, true))
        {
            sw.WriteLine(errorFilePathName + " [ERROR][" + DateTime.UtcNow + "] ID: " + data.id + " IP: " + data.ip + " " + s);
        }
    }

    public static void WritePlayerBuyPackageLogServer(string s, PlayerData data)
    {
        string path = "C:\\MonsterLog\\" + GetDateLogFormat() + "\\";
        CreateLogDirectory(path);

        // Shares the day's purchase log with WriteServerBuyPackageLog, adding the player's id and
        // IP to each line.
        string filePath = path + "ServerBuyPackageLog_" + GetDateLogFormat() + ".txt";

        using (StreamWriter sw = new StreamWriter(filePath, true))
        {
            sw.WriteLine("[" + DateTime.UtcNow + "] ID: " + data.id + " IP: " + data.ip + " " + s);
        }
    }

    public static void WriteServerLog(string s)
    {
        string path = "C:\\MonsterLog\\" + GetDateLogFormat() + "\\";
        CreateLogDirectory(path);

        string filePath = path + "ServerLog_" + GetDateLogFormat() + ".txt";

        using (StreamWriter sw = new StreamWriter(filePath, true))
        {
            sw.WriteLine("[" + DateTime.UtcNow + "] " + s);
        }
    }

    public static void WriteServerLog(string s, uLink.NetworkPlayerApproval approval)
    {
        string path = "C:\\MonsterLog\\" + GetDateLogFormat() + "\\";
        CreateLogDirectory(path);

        string filePath = path + "ServerLog_" + GetDateLogFormat() + ".txt";

        using (StreamWriter sw = new StreamWriter(filePath, true))
        {
            // Logs the connecting endpoint from the uLink approval request, which is useful before
            // any PlayerData exists for the connection.
            sw.WriteLine("[" + DateTime.UtcNow + "] IP: " + approval.ipAddress + " Port: " + approval.port + " " + s);
        }
    }

    public static void WriteServerLogError(string s)
    {
        string path = "C:\\MonsterLog\\" + GetDateLogFormat() + "\\";
        CreateLogDirectory(path);

        string filePath = path + "ServerLog_" + GetDateLogFormat() + ".txt";

        using (StreamWriter sw = new StreamWriter(filePath, true))
        {
            sw.WriteLine("[ERROR][" + DateTime.UtcNow + "] " + s);
        }

        // Server-side errors are indexed in the same notification file as player login errors,
        // tagged with the server log name.
        string errorFilePathName = "ServerLog_" + GetDateLogFormat() + ".txt";
        path = "C:\\MonsterLog\\" + GetDateLogFormat() + "\\";
        CreateLogDirectory(path);

        filePath = path + "ErrorNotificationLog_" + GetDateLogFormat() + "_Login.txt";

        using (StreamWriter sw = new StreamWriter(filePath, true))
        {
            sw.WriteLine(errorFilePathName + " [ERROR][" + DateTime.UtcNow + "] " + s);
        }
    }

    public static void WriteServerLogError(string s, uLink.NetworkPlayerApproval approval)
    {
        string path = "C:\\MonsterLog\\" + GetDateLogFormat() + "\\";
        CreateLogDirectory(path);

        string filePath = path + "ServerLog_" + GetDateLogFormat() + ".txt";

        using (StreamWriter sw = new StreamWriter(filePath, true))
        {
            sw.WriteLine("[ERROR][" + DateTime.UtcNow + "] IP: " + approval.ipAddress + " Port: " + approval.port + " " + s);
        }

        // Same two-step write as the plain server error overload, with the approval's IP and port
        // added to both lines.
        string errorFilePathName = "ServerLog_" + GetDateLogFormat() + ".txt";
        path = "C:\\MonsterLog\\" + GetDateLogFormat() + "\\";
        CreateLogDirectory(path);

        filePath = path + "ErrorNotificationLog_" + GetDateLogFormat() + "_Login.txt";

        using (StreamWriter sw = new StreamWriter(filePath, true))
        {
            sw.WriteLine(errorFilePathName + " [ERROR][" + DateTime.UtcNow + "] IP: " + approval.ipAddress + " Port: " + approval.port + " " + s);
        }
    }

    public static void WriteServerBuyPackageLog(string s)
    {
        string path = "C:\\MonsterLog\\" + GetDateLogFormat() + "\\";
        CreateLogDirectory(path);

        string filePath = path + "ServerBuyPackageLog_" + GetDateLogFormat() + ".txt";

        using (StreamWriter sw = new StreamWriter(filePath, true))
        {
            sw.WriteLine("[" + DateTime.UtcNow + "] " + s);
        }
    }

    public static void WriteServerBuyPackageLogError(string s)
    {
        string path = "C:\\MonsterLog\\" + GetDateLogFormat() + "\\";
        CreateLogDirectory(path);

        string filePath = path + "ServerBuyPackageLog_" + GetDateLogFormat() + ".txt";

        using (StreamWriter sw = new StreamWriter(filePath, true))
        {
            sw.WriteLine("[ERROR][" + DateTime.UtcNow + "] " + s);
        }

        // Purchase errors are likewise copied to the shared notification file, prefixed with the
        // purchase log name.
        string errorFilePathName = "ServerBuyPackageLog_" + GetDateLogFormat() + ".txt";
        path = "C:\\MonsterLog\\" + GetDateLogFormat() + "\\";
        CreateLogDirectory(path);

        filePath = path + "ErrorNotificationLog_" + GetDateLogFormat() + "_Login.txt";

        using (StreamWriter sw = new StreamWriter(filePath, true))
        {
            sw.WriteLine(errorFilePathName +  " [ERROR][" + DateTime.UtcNow + "] " + s);
        }
    }

    public static void WriteCustomLog(string s, string folderName, string fileName)
    {
        // The folder and file names are used as given, with no date and no character replacement.
        // A folderName containing separators creates nested folders under the log root.
        string path = "C:\\MonsterLog\\" + folderName + "\\";
        CreateLogDirectory(path);

        string filePath = path + fileName + ".txt";

        using (StreamWriter sw = new StreamWriter(filePath, true))
        {
            // Writes the caller's text alone, with no timestamp or tag.
            sw.WriteLine(s);
        }
    }

    public static void WriteDailyStatLog()
    {
        string path = "C:\\MonsterLog\\" + GetDateLogFormat() + "\\";
        CreateLogDirectory(path);

        string filePath = path + "Daily_Stat_Log_" + GetDateLogFormat() + ".txt";

        // When the day's stats file already exists, the name gains another ".txt", making a second
        // file. A third call appends to that second file, because this check runs only once.
        if (File.Exists(filePath))
        {
            filePath += ".txt";
        }

        //player total login
        string s = "Player Login today : " + CurrentPlayer.Instance.PlayerOnlineDaily.Count + " players.";
        int facebookCount = 0;
        int guestCount = 0;
        foreach (string item in CurrentPlayer.Instance.PlayerOnlineDaily)
        {
            // Daily players are split only by the "F" prefix of their stored ID. Any ID without it
            // is counted as a guest, so the two counts always add up to the total.
            if (item.StartsWith("F"))
            {
                facebookCount++;
            }
            else
            {
                guestCount++;
            }
        }
        s += " \nFB player : " + facebookCount;
        s += " \nGuest player : " + guestCount;

        //player ccu
        s += " \nMax CCU today : " + CurrentPlayer.Instance.MaxCCUDaily;

        using (StreamWriter sw = new StreamWriter(filePath, true))
        {
            sw.WriteLine(s);
        }
    }

    public static void WriteSupportLog(string userID, string userEmail, string gameVersionString, string subjectText, string bodyText)
    {
        // Support messages go to their own Support subfolder, one folder per UTC day.
        string path = "C:\\MonsterLog\\Support\\" + GetDateLogFormat() + "\\";
        CreateLogDirectory(path);

        // The e-mail and user ID are cleaned with ToLogFileNamePart because they come from the
        // sender and end up in the path.
        string filePath = path + "mail_" + ToLogFileNamePart(userEmail) + "_ID_" + ToLogFileNamePart(userID) + "_date_" + GetDateLogFormat() + ".txt";

        // Same collision handling as the daily stats file: one extra ".txt" is added, and later
        // messages with the same name append to that second file.
        if (File.Exists(filePath))
        {
            filePath += ".txt";
        }

        // The body fields are written unchanged, since they are file content rather than path
        // parts.
        string s = "Game : Monster Nursery" + "\n" +
                                "Version : " + gameVersionString + "\n\n" +
                                "Sender ID : " + userID + "\n" +
                                "Sender Email : " + userEmail + "\n\n" +
                                "Subject : " + subjectText + "\n\n" +
                                "Body : " + bodyText;

        using (StreamWriter sw = new StreamWriter(filePath, true))
        {
            sw.WriteLine(s);
        }
    }

    public static Color AdjustColorBrightness(Color baseColor)
    {
        // Above the 0.7 shader threshold, the red, green and blue channels are scaled and alpha is
        // kept. For example, with a factor of 0.8, (1, 0.5, 0, 1) becomes (0.8, 0.4, 0, 1).
        if (OptionSetting.Instance.differentShaderValue >= 0.7f)
        {
            return new Color(baseColor.r * OptionSetting.Instance.multiplyDowniPhoneLowerGen, baseColor.g * OptionSetting.Instance.multiplyDowniPhoneLowerGen, baseColor.b * OptionSetting.Instance.multiplyDowniPhoneLowerGen, baseColor.a);
        }
        else
        {
            return baseColor;
        }
    }

    public static bool GoogleIABSignatureVerification(string message, string base64Signature, string base64PublicKey)
    {
        bool result = false;
        try
        {
            // The key is loaded through PEMKeyLoader, then exported with ToXmlString(false), which
            // carries only the public parameters. That is loaded into a fresh provider, so the
            // verifying object holds nothing but the public key.
            RSACryptoServiceProvider tempRSA = PEMKeyLoader.CryptoServiceProviderFromPublicKeyInfo(base64PublicKey);
            string xmlPublicKey = tempRSA.ToXmlString(false);
            tempRSA = new RSACryptoServiceProvider();
            tempRSA.FromXmlString(xmlPublicKey);

            byte[] Signature = Convert.FromBase64String(base64Signature);
            // The signature is checked as RSA over the SHA-1 hash of the message's UTF-8 bytes, so
            // the message must be passed exactly as it was signed.
            SHA1Managed sha1 = new SHA1Managed();
            byte[] data = Encoding.UTF8.GetBytes(message);

            result = tempRSA.VerifyData(data, sha1, Signature);
        }
        catch (System.Exception e)
        {
            WriteServerBuyPackageLogError("Google IAB Signature Verification Fail: " + e.Message);
        }

        return result;
    }

    public static string EncodeTo64(string toEncode)
    {
        // ASCII encoding turns every non-ASCII character into '?', so only plain ASCII text
        // survives a round trip. For example, "Hi" becomes the bytes 72, 105 and encodes to
        // "SGk=".
        byte[] toEncodeAsBytes = System.Text.ASCIIEncoding.ASCII.GetBytes(toEncode);
        string returnValue = System.Convert.ToBase64String(toEncodeAsBytes);
        return returnValue;
    }
    public static string DecodeFrom64(string encodedData)
    {
        // Throws FormatException on input that is not valid Base64. Bytes above 127 decode to '?'.
        byte[] encodedDataAsBytes = System.Convert.FromBase64String(encodedData);
        string returnValue = System.Text.ASCIIEncoding.ASCII.GetString(encodedDataAsBytes);
        return returnValue;
    }
}
