/*
 * Loads five JSON tables from Resources into a singleton when the object wakes, then offers counts
 * and lookup-by-ID over them. It also wraps PlayerPrefs keys as typed properties for coins, unlock
 * lists, scores, watch-video progress, missions, daily rewards, purchases and language. Unlock
 * lists are saved as hyphen-joined strings and parsed again on every get, so each read returns a
 * fresh list. Awake has to run before other scripts use _instance or the table lookups, because
 * the arrays stay null until then.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class Func : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so if more than one Func wakes, the last one to wake becomes the
    /// instance.
    /// </summary>
    public static Func _instance;
    public bool _IsForTest;

    JSONArray PoseStick;
    JSONArray MapData;
    JSONArray PropData;
    JSONArray StickManShop;
    JSONArray VehicleShop;

    /// <summary>
    /// Holds the pose matched by the most recent StringNamePose call, and keeps it between calls.
    /// </summary>
    JSONNode nodeName;

    /// <summary>
    /// Loads every table before FirstTimePlay runs, so the lookups work as soon as Awake returns.
    /// </summary>
    private void Awake()
    {
        _instance = this;
        PoseStick = _JsonData("Data/Pose");
        MapData = _JsonData("Data/Map");
        PropData = _JsonData("Data/Props");
        StickManShop = _JsonData("Data/StickShop");
        VehicleShop = _JsonData("Data/VehicleShop");
        FirstTimePlay();
    }
    void FirstTimePlay()
    {
        // Only the presence of the "New" key is checked, never its stored text, so this branch
        // runs once per install or after prefs are cleared.
        if (!PlayerPrefs.HasKey("New"))
        {
            // Wipes any earlier saved keys before the marker is written, so the marker and the
            // language set below survive the wipe.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetString("New", "Choi Lan dau ne");

            // Any other system language writes nothing here, so Language falls back to its English
            // default.
            if (Application.systemLanguage == SystemLanguage.English || Application.systemLanguage == SystemLanguage.Spanish || Application.systemLanguage == SystemLanguage.Russian)
            {
                Language = Application.systemLanguage.ToString();
            }
        }
    }
    /// <summary>
    /// Returns null when the resource is missing or its root is not a JSON array, because the `as`
    /// cast gives null; the Count properties and lookups use these fields without a null check.
    /// </summary>
    JSONArray _JsonData(string namePatch)
    {
        TextAsset mytxtData = Resources.Load(namePatch) as TextAsset;
        if (mytxtData != null)
        {
            return JSONNode.Parse(mytxtData.text) as JSONArray;
        }
        return null;
    }
    /// <summary>
    /// Scans every pose without breaking, so when names repeat the last match wins. Its NameAnim is
    /// split on '-'; for example "Idle-Run" gives ["Idle", "Run"].
    /// </summary>
    public List<string> StringNamePose(string namePose)
    {
        foreach (JSONNode node in PoseStick)
        {
            if (node["Name"].Value == namePose)
            {
                nodeName = node;
            }
        }

        string nameMap = nodeName["NameAnim"].Value;
        string[] splitNameMap = nameMap.Split('-');
        List<string> listMap = new List<string>();
        foreach (string nameSpl in splitNameMap)
        {
            listMap.Add(nameSpl);
        }
        return listMap;
    }

    public bool _IsRateForGift;
    public bool _IsStartAds;

    #region MapData
    /// <summary>
    /// Number of entries in the vehicle table, not the number unlocked.
    /// </summary>
    public int _AllVehicleCount
    {
        get
        {
            return VehicleShop.Count;
        }
    }
    public int _AllMapCount
    {
        get
        {
            return MapData.Count;
        }
    }

    /// <summary>
    /// Linear scan that compares the "ID" field read through AsInt and returns the first match, or
    /// null when no entry has that ID. The three lookups below work the same way on their own
    /// tables.
    /// </summary>
    public JSONNode NodeMap(int ID)
    {
        foreach (JSONNode node in MapData)
        {
            if (node["ID"].AsInt == ID)
            {
                return node;
            }
        }
        return null;
    }
    public JSONNode NodeProp(int ID)
    {
        foreach (JSONNode node in PropData)
        {
            if (node["ID"].AsInt == ID)
            {
                return node;
            }
        }
        return null;
    }
    public JSONNode NodeStickShop(int ID)
    {
        foreach (JSONNode node in StickManShop)
        {
            if (node["ID"].AsInt == ID)
            {
                return node;
            }
        }
        return null;
    }
    public JSONNode NodeVehicleShop(int ID)
    {
        foreach (JSONNode node in VehicleShop)
        {
            if (node["ID"].AsInt == ID)
            {
                return node;
            }
        }
        return null;
    }
    /// <summary>
    /// Stored as a float, and reads as 0 before anything has been saved.
    /// </summary>
    public float Coin
    {
        get
        {
            return PlayerPrefs.GetFloat("Coin", 0);
        }
        set
        {
            PlayerPrefs.SetFloat("Coin", value);
        }
    }
    /// <summary>
    /// When no key exists the string defaults to "1", so map ID 1 reads as unlocked from the start.
    /// Every hyphen-separated piece goes through int.Parse.
    /// </summary>
    public List<int> MapUnLock
    {
        get
        {
            List<int> nums = new List<int>();
            string GetMapUnlockStringType = PlayerPrefs.GetString("MapUnLock", "1");
            var splitString = GetMapUnlockStringType.Split('-');
            foreach (string number in splitString)
            {
                nums.Add(int.Parse(number));
            }

            return nums;
        }
        // Joins the IDs with '-', for example [1, 3, 4] becomes "1-3-4". It reads value[0] first,
        // so it expects at least one element.
        set
        {
            string SetStringValue = value[0] + string.Empty;
            for (int i = 1; i < value.Count; i++)
            {
                SetStringValue += "-" + value[i];
            }
            PlayerPrefs.SetString("MapUnLock", SetStringValue);
        }
    }
    #endregion

    #region StickManShop
    public int _AllStickShopCount
    {
        get
        {
            return StickManShop.Count;
        }
    }
    /// <summary>
    /// Same format as MapUnLock; before anything is saved it defaults to "1", so stickman ID 1
    /// counts as owned.
    /// </summary>
    public List<int> StickUnLock
    {
        get
        {
            List<int> nums = new List<int>();
            string GetstickManShopStringType = PlayerPrefs.GetString("StickUnLock", "1");
            var splitString = GetstickManShopStringType.Split('-');
            foreach (string number in splitString)
            {
                nums.Add(int.Parse(number));
            }

            return nums;
        }
        set
        {
            string SetStringValue = value[0] + string.Empty;
            for (int i = 1; i < value.Count; i++)
            {
                SetStringValue += "-" + value[i];
            }
            PlayerPrefs.SetString("StickUnLock", SetStringValue);
        }
    }
    #endregion

    #region ItemsShop
    /// <summary>
    /// Defaults to "0" rather than "1", so before any save the list holds only ID 0.
    /// </summary>
    public List<int> PropUnLock
    {
        get
        {
            List<int> nums = new List<int>();
            string GetPropShopStringType = PlayerPrefs.GetString("PropUnLock", "0");
            var splitString = GetPropShopStringType.Split('-');
            foreach (string number in splitString)
            {
                nums.Add(int.Parse(number));
            }

            return nums;
        }
        set
        {
            string SetStringValue = value[0] + string.Empty;
            for (int i = 1; i < value.Count; i++)
            {
                SetStringValue += "-" + value[i];
            }
            PlayerPrefs.SetString("PropUnLock", SetStringValue);
        }
    }
    public int _AllPropCount
    {
        get
        {
            return PropData.Count;
        }
    }

    /// <summary>
    /// Uses the same hyphen format and the same "0" default as PropUnLock.
    /// </summary>
    public List<int> VehicleUnLock
    {
        get
        {
            List<int> nums = new List<int>();
            string GetPropShopStringType = PlayerPrefs.GetString("VehicleUnLock", "0");
            var splitString = GetPropShopStringType.Split('-');
            foreach (string number in splitString)
            {
                nums.Add(int.Parse(number));
            }

            return nums;
        }
        set
        {
            string SetStringValue = value[0] + string.Empty;
            for (int i = 1; i < value.Count; i++)
            {
                SetStringValue += "-" + value[i];
            }
            PlayerPrefs.SetString("VehicleUnLock", SetStringValue);
        }
    }
    #endregion

    #region ScoreSet
    /// <summary>
    /// Each ID gets its own key: ID 3 is stored under "BestScore3".
    /// </summary>
    public void SetBestScore(int ID, int score)
    {
        PlayerPrefs.SetInt("BestScore" + ID, score);
    }
    public int GetBestScore(int ID)
    {
        return PlayerPrefs.GetInt("BestScore" + ID, 0);
    }
    /// <summary>
    /// Defaults to 1 until something is set.
    /// </summary>
    public float Sound
    {
        get { return PlayerPrefs.GetFloat("Sound", 1); }
        set
        {
            PlayerPrefs.SetFloat("Sound", value);
        }
    }
    #endregion

    /// <summary>
    /// Also defaults to 1 when unset.
    /// </summary>
    public float Slow
    {
        get
        {
            return PlayerPrefs.GetFloat("Slow", 1);
        }
        set
        {
            PlayerPrefs.SetFloat("Slow", value);
        }
    }
    /// <summary>
    /// Holds a stickman selection as a float, and reads as 1 until something is saved.
    /// </summary>
    public float StickManCurrent
    {
        get
        {
            return PlayerPrefs.GetFloat("StickManCurrent", 1);
        }
        set
        {
            PlayerPrefs.SetFloat("StickManCurrent", value);
        }
    }
    /// <summary>
    /// Per-item counter kept under "WatchVideoStickShop" + ID; the getter's PlayerPrefs default
    /// makes an unset item read 0.
    /// </summary>
    public void SetWatchVideoStickShop(int ID, int index)
    {
        PlayerPrefs.SetInt("WatchVideoStickShop" + ID, index);
    }
    public int GetWatchVideoStickShop(int ID)
    {
        return PlayerPrefs.GetInt("WatchVideoStickShop" + ID);
    }

    /// <summary>
    /// The key prefix is "WatchVideoStickVehicleShop", and the getter must use the same prefix.
    /// Renaming either one would orphan the counts already saved.
    /// </summary>
    public void SetWatchVideoVehicleShop(int ID, int index)
    {
        PlayerPrefs.SetInt("WatchVideoStickVehicleShop" + ID, index);
    }
    public int GetWatchVideoVehicleShop(int ID)
    {
        return PlayerPrefs.GetInt("WatchVideoStickVehicleShop" + ID);
    }
    /// <summary>
    /// Keyed "WatchVideoStickPropShop" + ID; an unset ID reads 0.
    /// </summary>
    public void SetWatchVideoPropShop(int ID, int index)
    {
        PlayerPrefs.SetInt("WatchVideoStickPropShop" + ID, index);
    }
    public int GetWatchVideoPropShop(int ID)
    {
        return PlayerPrefs.GetInt("WatchVideoStickPropShop" + ID);
    }

    #region mission
    /// <summary>
    /// Current and end counts are stored as floats, and both read 0 until saved.
    /// </summary>
    public float MissionSaveCurrentCount
    {
        get
        {
            return PlayerPrefs.GetFloat("MissionSaveCurrentCount", 0);
        }
        set
        {
            PlayerPrefs.SetFloat("MissionSaveCurrentCount", value);
        }
    }
    public float MissionSaveEndCount
    {
        get
        {
            return PlayerPrefs.GetFloat("MissionSaveEndCount", 0);
        }
        set
        {
            PlayerPrefs.SetFloat("MissionSaveEndCount", value);
        }
    }
    /// <summary>
    /// Reads as an empty string when no mission name has been saved.
    /// </summary>
    public string MissionSaveName
    {
        get
        {
            return PlayerPrefs.GetString("MissionSaveName");
        }
        set
        {
            PlayerPrefs.SetString("MissionSaveName", value);
        }
    }
    /// <summary>
    /// Defaults to -1 while unset, so -1 can be told apart from any saved non-negative value.
    /// </summary>
    public int OneTimeMission
    {
        get
        {
            return PlayerPrefs.GetInt("OneTimeMission", -1);
        }
        set
        {
            PlayerPrefs.SetInt("OneTimeMission", value);
        }
    }
    /// <summary>
    /// Reward amount that defaults to 10 coins while the key is unset.
    /// </summary>
    public int CoinGetAfterCompleteMission
    {
        get
        {
            return PlayerPrefs.GetInt("CoinGetAfterCompleteMission", 10);
        }
        set
        {
            PlayerPrefs.SetInt("CoinGetAfterCompleteMission", value);
        }
    }
    public string PartBreakBoneMission
    {
        get
        {
            return PlayerPrefs.GetString("PartBreakBoneMission");
        }
        set
        {
            PlayerPrefs.SetString("PartBreakBoneMission", value);
        }
    }
    #endregion

    #region DailyReward
    /// <summary>
    /// The string has no default, so with no saved value Split returns a list holding one empty
    /// string, not an empty list.
    /// </summary>
    public List<string> DailyReward
    {
        get
        {
            List<string> nums = new List<string>();
            string GetMapUnlockStringType = PlayerPrefs.GetString("DailyReward");
            var splitString = GetMapUnlockStringType.Split('-');
            foreach (string number in splitString)
            {
                nums.Add(number);
            }

            return nums;
        }
        // Joined with '-' in the same way as the unlock lists, and needs at least one element.
        set
        {
            string SetStringValue = value[0] + string.Empty;
            for (int i = 1; i < value.Count; i++)
            {
                SetStringValue += "-" + value[i];
            }
            PlayerPrefs.SetString("DailyReward", SetStringValue);
        }
    }
    public int DailyCount
    {
        get
        {
            return PlayerPrefs.GetInt("DailyCount", 0);
        }
        set
        {
            PlayerPrefs.SetInt("DailyCount", value);
        }
    }
    /// <summary>
    /// Stored as an int and read with PlayerPrefs' default of 0 when unset.
    /// </summary>
    public int CurrentDay
    {
        get
        {
            return PlayerPrefs.GetInt("CurrentDay");
        }
        set
        {
            PlayerPrefs.SetInt("CurrentDay", value);
        }
    }
    public int DaillyIdGift
    {
        get
        {
            return PlayerPrefs.GetInt("DaillyIdGift");
        }
        set
        {
            PlayerPrefs.SetInt("DaillyIdGift", value);
        }
    }
    #endregion

    #region BuyRemove
    /// <summary>
    /// Flags are stored as float 1 or -1. A missing key reads -1, which gives false; only an exact
    /// 1 gives true.
    /// </summary>
    public bool RemoveAds
    {
        get
        {
            return PlayerPrefs.GetFloat("RemoveAds", -1) == 1;
        }
        set
        {
            PlayerPrefs.SetFloat("RemoveAds", value ? 1 : -1);
        }
    }
    /// <summary>
    /// Same 1/-1 float encoding as RemoveAds, saved under its own key.
    /// </summary>
    public bool IsBuyPurchargeFirstTime
    {
        get
        {
            return PlayerPrefs.GetFloat("IsBuyPurchargeFirstTime", -1) == 1;
        }
        set
        {
            PlayerPrefs.SetFloat("IsBuyPurchargeFirstTime", value ? 1 : -1);
        }
    }
    /// <summary>
    /// The key is "Rate", not the property name.
    /// </summary>
    public bool IsRate
    {
        get
        {
            return PlayerPrefs.GetFloat("Rate", -1) == 1;
        }
        set
        {
            PlayerPrefs.SetFloat("Rate", value ? 1 : -1);
        }
    }
    #endregion
    #region Pack
    /// <summary>
    /// Uses the same float flag scheme, so it reads false until set.
    /// </summary>
    public bool IsBuyPack
    {
        get
        {
            return PlayerPrefs.GetFloat("IsBuyPack", -1) == 1;
        }
        set
        {
            PlayerPrefs.SetFloat("IsBuyPack", value ? 1 : -1);
        }
    }
    #endregion

    #region language
    /// <summary>
    /// Falls back to "English" when unset. FirstTimePlay writes the system language here on first
    /// launch, but only for the three languages it checks.
    /// </summary>
    public string Language
    {
        get
        {
            return PlayerPrefs.GetString("Language", SystemLanguage.English.ToString());
        }
        set
        {
            PlayerPrefs.SetString("Language", value);
        }
    }
    #endregion
}
