using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Continue menu shown by GameClass.EndGame when the player dies. Each continue costs coins, the
/// price doubling each time, up to TotalContinue continues in one level.
/// </summary>
public class scContinue : MonoBehaviour
{
    public static int UsedContinue = 0;
    public static int TotalContinue = 3;
    public static int currentRequiredGem = 0;
    public int firstRequiredGem = 100;
    public Text txtRequiredGem;
    public Button btnContinue;

    private void OnEnable()
    {
        if (currentRequiredGem == 0)
            currentRequiredGem = firstRequiredGem;
        txtRequiredGem.text = currentRequiredGem.ToString();
        btnContinue.interactable = SaveData.Coin >= currentRequiredGem;
    }

    public void Continue()
    {
        if (SaveData.Coin < currentRequiredGem)
            return;
        SaveData.Coin -= currentRequiredGem;
        UsedContinue++;
        currentRequiredGem *= 2;
        gameObject.SetActive(false);
        GameClass.SaveMe();
    }

    public void GiveUp()
    {
        scInGameMenu.Instance.ShowFinalResult();
        GameClass.current.LevelIsDone = false;
        UsedContinue = 0;
        currentRequiredGem = 0;
    }
}
