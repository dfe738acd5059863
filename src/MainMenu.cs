/*
 * Fills the main menu's coin, name, level and XP widgets from SaveData and turns stored surplus XP
 * into level-ups before showing it; Awake publishes the instance through the static field.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Networking;

public class MainMenu : MonoBehaviour
{
    public static MainMenu Instance;
    public Text txtLvl;
    public Text txtXp;
    public Text txtXPC;
    public Text txtcoin;
    public Text txtProfile;
    public Slider sliderXp;
    public Text txtUserName;
    private void Awake()
    {
        Instance = this;
        
    }
    public void Read_Data()
    {
        txtcoin.text = SaveData.Coin.ToString();
        Energy.Instance.SetEnergy();
        txtUserName.text = SaveData.UserName.Fix();
        // The XP needed for the next level is the level plus the previous threshold plus 10. For
        // example, Level 1 with XpCO 0 needs 11, so 25 XP becomes Level 2 with 14 left over, and
        // the next threshold is 23.
        int xp = (SaveData.Level + SaveData.XpCO) + 10;
        while (SaveData.Current_Xp >= xp)
        {
            SaveData.Current_Xp -= xp;
            SaveData.Level += 1;
            SaveData.XpCO = xp;

            xp = (SaveData.Level + SaveData.XpCO) + 10;
        }
        txtLvl.text = SaveData.Level.ToString("00");
        // The slider's range is the threshold that remains after the loop ends.
        sliderXp.maxValue = xp;
        sliderXp.value = SaveData.Current_Xp;
        txtXPC.text = xp.ToString();
        txtXp.text = SaveData.Current_Xp.ToString();
    }
}
