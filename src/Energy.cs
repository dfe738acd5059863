using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Energy on the player panel. Starting a mission spends one, and the TimerGenerator on the same
/// object (key SaveData.KeyValueEnergy) gives one back every perSecounds seconds, also for the time
/// the game was closed, up to SaveData.Defult_Energy.
/// </summary>
[RequireComponent(typeof(TimerGenerator))]
public class Energy : MonoBehaviour
{
    public static Energy Instance;
    public Text txtEnergy;
    private TimerGenerator generator;

    private void Awake()
    {
        Instance = this;
        generator = GetComponent<TimerGenerator>();
        generator.key = SaveData.KeyValueEnergy;
    }

    private void Update()
    {
        int items = generator.PupItems();
        if (items > 0)
        {
            // Items made while the energy is full are dropped, so it never passes the cap.
            SaveData.Current_Energy = Mathf.Min(SaveData.Defult_Energy, SaveData.Current_Energy + items);
            SetEnergy();
        }
    }

    public void SetEnergy()
    {
        txtEnergy.text = SaveData.Current_Energy.ToString();
    }

    public void DecreasEnergy(int value)
    {
        // Time spent full is not counted: the first energy comes back a whole period later.
        if (SaveData.Current_Energy >= SaveData.Defult_Energy)
            generator.ResetTimer();
        SaveData.Current_Energy -= value;
        SetEnergy();
    }
}
