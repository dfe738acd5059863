/*
 * Holds the game's constants and reads and writes saved player data. Default values and
 * PlayerPrefs key names are public statics. Most progress (coins, energy, XP, level, ownership,
 * bullet counts, upgrade levels and best scores) goes through AMGAPI under string keys, while the
 * sign-in flag uses PlayerPrefs. Per-item keys join a fixed prefix with the weapon's int Id or the
 * equipment's string Id, so ids must be unique within each kind. publicObject packs level and user
 * name into JSON, and GetPublicObject parses such JSON back.
 */
using UnityEngine;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json.Linq;

public class SaveData {
    //مقادیر مخصوص بازی تو کلیدها
    public static int Defult_XP = 0;
    /// <summary>
    /// Fallback for Level when nothing is stored, so a new player reads level 0.
    /// </summary>
    public static int Defult_Level = 0;

    //کلید های مخصوص ذخیره سازی های بازی تو پلیر پرفز
    public static string KeyLanguage = "Language";
    public static string KeyCameraSensitivity = "CameraSensitivity";
    public static string KeyControlState = "ControlState";
    public static string KeySoundOnState = "SoundOnState";
    public static string KeyMusicOnState = "MusicOnState";
    public static string KeyQualityMode = "QualityMode";
    public static string KeyValueEnergy = "ValueEnergy";
    public static string Key_score = "score_Leaderboard";
    /// <summary>
    /// The Sign_in flag is kept in PlayerPrefs under this key rather than through AMGAPI.
    /// </summary>
    public static string KeyGoogleSignin = "Google_Sign_in";

    //مقدار دهی پیش فرض
    public static int Defult_Energy = 5;
    public static int Defult_Coin = 5000;
    public static int DefultBulletWeapons = 300;
    public static int DefultBulletEquipment = 5;

    //کلید و مقادیر مخصوص تبلیغات تو بازی
    public static string AppId = "YOUR_ADMOB_APP_ID";
    public static string adUnitIdInterstitial_Start = "YOUR_AD_UNIT_ID_INTERSTITIAL_START";
    public static string adUnitIdVideo_Chest = "YOUR_AD_UNIT_ID_VIDEO_CHEST";
    public static string adUnitIdVideo_Energy = "YOUR_AD_UNIT_ID_VIDEO_ENERGY";
    public static string adUnitIdVideo_DoubleResours = "YOUR_AD_UNIT_ID_VIDEO_DOUBLE_RESOURCES";
    public static string adUnitIdVideo_Continue = "YOUR_AD_UNIT_ID_VIDEO_CONTINUE";

    //موارد مخصوص پرداخت و درگاه
    public static Publish_Mode publish_mode = Publish_Mode.Google_Store;
    
    /// <summary>
    /// Distribution targets. The value of publish_mode chooses the default language below.
    /// </summary>
    public enum Publish_Mode
    {
        MCI,
        Hw_IR,
        Hw_IN,
        CafeBazar,
        Google_Store,
        MTN,
        Keniya
    }

    /// <summary>
    /// Maps the selected store to a language index, which is the fallback when no language is saved
    /// in PlayerPrefs. For example, Google_Store gives 0, CafeBazar gives 1 and Keniya gives 3.
    /// LanguageText compares this index with the LanguageManager.Language values.
    /// </summary>
    public static int DefultLanguage
    {
        get
        {
            switch(publish_mode)
             {
                case Publish_Mode.MCI:
                    return 1;
                case Publish_Mode.Hw_IR:
                    return 1;
                case Publish_Mode.Hw_IN:
                    return 0;
                case Publish_Mode.CafeBazar:
                    return 1;
                case Publish_Mode.Google_Store:
                    return 0;
                case Publish_Mode.MTN:
                    return 1;
                case Publish_Mode.Keniya:
                    return 3;
                default:
                    return 0;
            }
            
        }
    }

    //روزانه جایزه سکه به ظرف ایران
    public static int RewardPerDayMCI = 250;
    public static int RewardPerDayMTN = 200;
    public static int RewardPerDayHW = 200;

    public static string RSA = "YOUR_RSA_PUBLIC_KEY";
    public static string secret1 = "YOUR_SECRET_1";
    public static string secret2 = "YOUR_SECRET_2";

    //نیم ثبت نام و تعداد روز های ورود
    public static bool Registre_MCI
    {
        get { return AMGAPI.GetBool ("Registre_MCI");}set{AMGAPI.SetBool ("Registre_MCI",value);}
    }
    
    public static bool Registre_MTN
    {
        get { return AMGAPI.GetBool("Registre_MTN"); } set { AMGAPI.SetBool("Registre_MTN", value); }
    }

    public static string Sub_Token
    {
        get { return AMGAPI.GetString("Sub_Token"); }set { AMGAPI.SetString("Sub_Token", value); }
    }
    
    /// <summary>
    /// Stored day-of-year numbers, which can be compared with DayOfYear below.
    /// </summary>
    public static int DayOfYear_MCI
    {
        get { return AMGAPI.GetInt ("DayOfYear_MCI");}set{AMGAPI.SetInt ("DayOfYear_MCI",value);}
    }

    public static int DayOfYear_HW
    {
        get { return AMGAPI.GetInt ("DayOfYear_HW");}set{AMGAPI.SetInt ("DayOfYear_HW",value);}
    }

    public static int DayOfYear_MTN
    {
        get { return AMGAPI.GetInt("DayOfYear_MTN"); } set { AMGAPI.SetInt("DayOfYear_MTN", value); }
    }

    public static int DayOfYear
    {
        // Read from AMGAPI's server time, not from the device clock.
        get { return AMGAPI.serverTime.DayOfYear; }
    }

    //نام کاربری
    public static string UserName
    {
        // Reading returns AMGAPI.nickname. Assigning only sends the name to AMGAPI.SetNickname,
        // and the outcome arrives in the callback. On Success the callback calls
        // MainMenu.Instance.Read_Data, so MainMenu.Instance must exist when the callback fires.
        get { return AMGAPI.nickname; }set { AMGAPI.SetNickname (value,(AMGAPI.Status x)=>
                                               {
                                                if (x.status==AMGAPI.ResultStatus.Success)
                                                {
                                                    Debug.Log("Taghir nam ba movafaghiyat anjam shod");
                                                    MainMenu.Instance.Read_Data();
                                                }
                                                else
                                                {
                                                     Debug.Log("Taghir nam anjam nashod");
                                                }
                                            });
                                }
    }
    //شماره موبایل
    public static string Mobile
    {
        get {return AMGAPI.GetString ("MobileNumberPlayer");}set{AMGAPI.SetString ("MobileNumberPlayer",value);}
    }
    //ایمیل
    public static string Email
    {
        get {return AMGAPI.GetString ("EmailPlayer");}set{AMGAPI.SetString ("EmailPlayer",value);}
    }
    //سکه
    public static int Coin
    {
        // Falls back to Defult_Coin, so a player with no stored value reads 5000 until something
        // is written.
        get { return AMGAPI.GetInt("Coin", Defult_Coin); } set { AMGAPI.SetInt("Coin", value); }
    }
    //انرژی
    public static int Current_Energy
    {
        // Falls back to Defult_Energy, so a new player starts with 5.
        get { return AMGAPI.GetInt("Current_Energy", Defult_Energy); } set { AMGAPI.SetInt("Current_Energy", value); }
    }
    //ایکس پی و حساب شبکه های اجتمایی
    public static int Current_Xp
    {
        get { return AMGAPI.GetInt("Current_Xp", Defult_XP); } set { AMGAPI.SetInt("Current_Xp", value); }
    }

    /// <summary>
    /// A separate counter under its own key, which also defaults to Defult_XP.
    /// </summary>
    public static int XpCO
    {
        get { return AMGAPI.GetInt("XpCO", Defult_XP); } set { AMGAPI.SetInt("XpCO", value); }
    }
    //لول
    public static int Level
    {
        get { return AMGAPI.GetInt("Level", Defult_Level); } set { AMGAPI.SetInt("Level", value); }
    }

    public static int Sign_in
    {
        // Defaults to 0 when the flag has never been set.
        get { return PlayerPrefs.GetInt(KeyGoogleSignin, 0); }set { PlayerPrefs.SetInt(KeyGoogleSignin, value); }
    }

    //تابع تنطیم و گرفتن اطلاعات مربوط به سلاح ها

    public static void SetCurrentBulletWeapons (int _id , int _Bullet ){
        // The key is the prefix plus the id; for example, id 3 gives "CurrentBullet_Weaponss_3".
        // The getter builds the same string, so changing either prefix cuts off values already
        // stored.
        string Key = "CurrentBullet_Weaponss_" + _id;
        AMGAPI.SetInt (Key,_Bullet);
		
	}
    
    public static int GetCurrentBulletWeapons (int _id ){
		string Key = "CurrentBullet_Weaponss_" + _id;
        return AMGAPI.GetInt(Key);
		
	}
    
    public static void SetIsOwnedWeapons (int _id , bool State ){
		// Ownership is stored per weapon id, for example "IsOwned_Weapons_3" for id 3.
		string Key = "IsOwned_Weapons_" + _id;
		AMGAPI.SetBool (Key,State);
		
	}
    
    public static bool GetIsOwnedWeapons (int _id){
		string Key = "IsOwned_Weapons_" + _id;
        return AMGAPI.GetBool(Key);
		
	}
    
    public static void SetCurrentUpgradeWeapons (int _id , int Level )
	{
		// Holds the reached upgrade level per weapon. It can be checked against the weapon's
		// Upgrade array.
		string Key = "CurrentUpgrade_Weapons_" + _id;
		AMGAPI.SetInt (Key, Level);
	}
	
	public static int GetCurrentUpgradeWeapons (int _id)
	{
		string Key = "CurrentUpgrade_Weapons_" + _id;
		return AMGAPI.GetInt (Key);
	}

    //تابع ذخیره سازی مخصوص تجهیزات داخل بازی
    public static void SetCurrentBulletEquipments(string _id, int _Bullet) {
        // Equipment uses its string Id in the key; for example, _id "A1" gives
        // "CurrentBullet_Equipments_A1".
        string Key = "CurrentBullet_Equipments_" + _id;
        AMGAPI.SetInt(Key, _Bullet);

    }

    public static int GetCurrentBulletEquipments(string _id) {
        string Key = "CurrentBullet_Equipments_" + _id;
        return AMGAPI.GetInt (Key);
    }

    public static void SetCurrentUpgradeEquipments(string _id, int Level) {
        string Key = "CurrentUpgrade_Equipments_" + _id;
        AMGAPI.SetInt(Key, Level);
    }
    
    public static int GetCurrentUpgradeEquipments(string _id) {
        string Key = "CurrentUpgrade_Equipments_" + _id;
        return AMGAPI.GetInt (Key);
    }

    public static void SetIsOwnedEquipments(string _id, bool State) {
        string Key = "IsOwned_Equipments_" + _id;
        AMGAPI.SetBool(Key , State);

    }

    public static bool GetIsOwnedEquipments(string _id) {
        string Key = "IsOwned_Equipments_" + _id;
        return AMGAPI.GetBool(Key);
    }
    
    public static void SetBestScore(int level, int Score) {
        // One entry per level number; for example, level 4 gives "BestScore__4". The value is
        // overwritten unconditionally, so the caller must compare before saving to keep the
        // highest score.
        string Key = "BestScore__" + level;
        AMGAPI.SetInt(Key, Score);
    }

    public static int BestScore(int level) {
        string Key = "BestScore__" + level;
        return AMGAPI.GetInt (Key);
    }

    public static string publicObject
    {
        get
        {
            // Builds a new object on every read, for example {"level": 2, "UserName": ...}. The
            // name comes through AMGAPI.nickname.
            JObject pb = new JObject();
            pb ["level"]=Level;
            pb["UserName"] = UserName;
            return pb.ToString ();
        }
    }

   public static JObject GetPublicObject(string _publicObject)
   {
        // Malformed or null input returns an empty JObject instead of throwing, so callers must
        // cope with the level and UserName keys being absent.
        try
        {
            return JObject.Parse(_publicObject);
        }
        catch
        {
            return new JObject();
        }
   }

}
