/*
 * Grants a daily coin reward when spawned, once per day per publish mode. It compares the day
 * marker stored for the mode with SaveData.DayOfYear, adds the mode's reward to SaveData.Coin,
 * updates the marker and shows a message.
 */
using UnityEngine;

public class RewardOP : MonoBehaviour {
    int CoinRewards;

    void Start () {
        switch (SaveData.publish_mode)
        {
            case SaveData.Publish_Mode.MCI:
                // This mode also requires a saved registration; the other modes reward without it.
                if(SaveData.DayOfYear_MCI != SaveData.DayOfYear && SaveData.Registre_MCI)
                {
                    CoinRewards = SaveData.RewardPerDayMCI;
                    SaveData.DayOfYear_MCI = SaveData.DayOfYear;
                    SaveData.Coin += CoinRewards;
                    Message.Instance.Show_Message(6, 1, 0, CoinRewards, 1);
                }
                break;

            // Both Hw modes share one marker and reward amount, so switching between them on the
            // same day doesn't grant twice.
            case SaveData.Publish_Mode.Hw_IN:
                // Any stored value different from the current one grants the reward; e.g. stored
                // 40 and current 41 adds RewardPerDayHW and stores 41, so a second spawn with 41
                // grants nothing.
                if (SaveData.DayOfYear_HW != SaveData.DayOfYear)
                {
                    CoinRewards = SaveData.RewardPerDayHW;
                    SaveData.DayOfYear_HW = SaveData.DayOfYear;
                    SaveData.Coin += CoinRewards;
                    Message.Instance.Show_Message(6, 1, 0, CoinRewards, 1);
                }
                break;

            case SaveData.Publish_Mode.Hw_IR:
                if (SaveData.DayOfYear_HW != SaveData.DayOfYear)
                {
                    CoinRewards = SaveData.RewardPerDayHW;
                    SaveData.DayOfYear_HW = SaveData.DayOfYear;
                    SaveData.Coin += CoinRewards;
                    Message.Instance.Show_Message(6, 1, 0, CoinRewards, 1);
                }
                break;

            case SaveData.Publish_Mode.MTN:
                if (SaveData.DayOfYear_MTN != SaveData.DayOfYear)
                {
                    CoinRewards = SaveData.RewardPerDayMTN;
                    SaveData.DayOfYear_MTN = SaveData.DayOfYear;
                    SaveData.Coin += CoinRewards;
                    Message.Instance.Show_Message(6, 1, 0, CoinRewards, 1);
                }
                break;
        }
    }

}
