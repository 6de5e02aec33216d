/*
 * Singleton front for the player's saved settings and progress, each property reading or writing
 * one PlayerPrefs key. Nothing is cached: every get reads PlayerPrefs again. A property's default
 * is computed at read time whenever its key has not been written yet. Booleans are stored as 1 or
 * 0. Shop ownership uses one key per item, built from a prefix and the item key.
 */
using UnityEngine;


 

public class PlayerInfoData : NormalSingleton<PlayerInfoData>

{

    public PlayerInfoData()

    {

 

    }

 

    public int PlayTimeTrack

    {

        get

        {

            return PlayerPrefs.GetInt("PlayTimeTrack", 0);

        }

        set

        {

            PlayerPrefs.SetInt("PlayTimeTrack", value);

        }

    }

 

    public string AccountName

    {

        get

        {

            // While unset, each read returns a new GUID, so two reads can differ until a value is
            // stored.
            return PlayerPrefs.GetString("AccountName", System.Guid.NewGuid().ToString());

        }

        set

        {

            PlayerPrefs.SetString("AccountName", value);

        }

    }

 

    public string AccountPassword

    {

        get

        {

            // Falls back to AccountName, which is itself a fresh GUID while that key is unset.
            return PlayerPrefs.GetString("AccountPassword", AccountName);

        }

        set

        {

            PlayerPrefs.SetString("AccountPassword", value);

        }

    }

 

    public string PlayerName

    {

        get

        {

            return PlayerPrefs.GetString("PlayerName", "defaultPLayer");

        }

        set

        {

            PlayerPrefs.SetString("PlayerName", value);

        }

    }

 

    public int PlayerGold

    {

        get

        {

            return PlayerPrefs.GetInt("PlayerGold", 0);

        }

        set

        {

            PlayerPrefs.SetInt("PlayerGold", value);

        }

    }

 

    public int TodayLeftBuyCount

    {

        get

        {

            return PlayerPrefs.GetInt("TodayLeftBuyCount", FenvaNix.MyDefine.MaxShopAdsOneDay);

        }

        set

        {

            PlayerPrefs.SetInt("TodayLeftBuyCount", value);

        }

    }

 

    public int LastShopAdDay

    {

        get

        {

            // Default is the day of year modulo 365, so day 365 of a non-leap year reads as 0.
            return PlayerPrefs.GetInt("LastShopAdDay", System.DateTime.Now.DayOfYear % 365);

        }

        set

        {

            PlayerPrefs.SetInt("LastShopAdDay", value);

        }

    }

 

    public int NextRefreshShopAdDay

    {

        get

        {

            // Default is the next day wrapped at 365, e.g. LastShopAdDay 364 gives 0.
            return PlayerPrefs.GetInt("NextRefreshShopAdDay", (LastShopAdDay+1) % 365);

        }

        set

        {

            PlayerPrefs.SetInt("NextRefreshShopAdDay", value);

        }

    }

 

    public int NextRefreshShopAdYear

    {

        get

        {

            return PlayerPrefs.GetInt("NextRefreshShopAdYear", System.DateTime.Now.Year);

        }

        set

        {

            PlayerPrefs.SetInt("NextRefreshShopAdYear", value);

        }

    }

 

    public int Player_MaxScore

    {

        get

        {

            return PlayerPrefs.GetInt("Player_MaxScore", 0);

        }

        set

        {

            PlayerPrefs.SetInt("Player_MaxScore", value);

        }

    }

    public int Rate_State

    {

        get { return PlayerPrefs.GetInt("Rate_State", 2); }

        set

        {

            // Only 1 or 2 are stored; any other value is logged and ignored, and an unset key
            // reads as 2.
            if (!(value == 1 || value == 2))

            {

                Debug.Log("rate_state 设置失败" + value);

                return;

            }

            PlayerPrefs.SetInt("Rate_State", value);

        }

    }

 

    public int CurSelectSkin

    {

        get { return PlayerPrefs.GetInt("CurSelectSkin", 10001); }

        set

        {

            PlayerPrefs.SetInt("CurSelectSkin", value);

        }

    }

 

 

    public bool HasRated

    {

        // Only a stored 1 reads as true; an unset key reads false.
        get { return PlayerPrefs.GetInt("HasRated", 0) == 1; }

        set

        {

            PlayerPrefs.SetInt("HasRated", value ? 1 : 0);

        }

    }

 

    public bool MusicBGMOnOff

    {

        get

        {

            // Music defaults to on, since an unset key reads as 1.
            return PlayerPrefs.GetInt("MusicBGMOnOff", 1) == 1;

        }

        set

        {

            PlayerPrefs.SetInt("MusicBGMOnOff", value ? 1 : 0);

        }

    }

 

    public float MusicVolume

    {

        get

        {

            return PlayerPrefs.GetFloat("MusicVolume", 1);

        }

        set

        {

            PlayerPrefs.SetFloat("MusicVolume", value);

        }

    }

 

    public int GetShopItemState(int key)

    {

        // Key is the prefix plus the number, e.g. 10001 gives "ShopItem10001"; it reads 0 until
        // OnBuyItem writes 1.
        return PlayerPrefs.GetInt("ShopItem" + key, 0);

    }

    public void OnBuyItem(int key)

    {

        PlayerPrefs.SetInt("ShopItem" + key, 1);

    }

    public bool MusicEffectOnOff

    {

        get

        {

            return PlayerPrefs.GetInt("MusicEffectOnOff", 1) == 1;

        }

        set

        {

            PlayerPrefs.SetInt("MusicEffectOnOff", value ? 1 : 0);

        }

    }

 

    public float MusicEffectVolume

    {

        get

        {

            return PlayerPrefs.GetFloat("MusicEffectVolume", 1);

        }

        set

        {

            PlayerPrefs.SetFloat("MusicEffectVolume", value);

        }

    }

 

}
