using UnityEngine;
using UnityEngine.UI;

public class Weaponui : MonoBehaviour
{
    public Image imgWeapon;
    public Text txtLevel;
    public Text txtBullet;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
