/*
 * Binds the current game's equipment list to the child slots in order, showing one slot per
 * equipment and hiding the rest. The static DeActiveAll reaches the most recently awakened
 * instance and calls DeActive on every slot it found.
 */
using UnityEngine;

public class scInGamePowerItems : MonoBehaviour
{
    private scInGamePowerItem[] slots;

    void Awake()
    {
        P = this;
    }

    void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        int i = 0;
        // Inactive children are included, so slots hidden earlier are found again on a later
        // Refresh.
        slots = GetComponentsInChildren<scInGamePowerItem>(true);
        int c = GameClass.current.EquipmentList.Count;
        foreach (scInGamePowerItem slot in slots)
        {
            if (i < c)
            {
                GameData.Weapons_Menu.Equipments e = GameClass.current.EquipmentList[i];
                slot.Bind(e);
                slot.gameObject.SetActive(true);
            }
            else
            {
                slot.gameObject.SetActive(false);
            }
            i++;
        }
    }

    private static scInGamePowerItems P;
    public static void DeActiveAll()
    {
        if (P != null && P.slots != null)
            foreach (scInGamePowerItem slot in P.slots)
                slot.DeActive();
    }
}
