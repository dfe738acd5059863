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
        slots = GetComponentsInChildren<scInGamePowerItem>(true);
        int c = GameClass.current.EquipmentList.Count;
        foreach (scInGamePowerItem I in slots)
        {
            if (i < c)
            {
                GameData.Weapons_Menu.Equipments e = GameClass.current.EquipmentList[i];
                I.Bind(e);
                I.gameObject.SetActive(true);
            }
            else
            {
                I.gameObject.SetActive(false);
            }
            i++;
        }
    }

    private static scInGamePowerItems P;
    public static void DeActiveAll()
    {
        if (P != null && P.slots != null)
            foreach (scInGamePowerItem I in P.slots)
                I.DeActive();
    }
}
