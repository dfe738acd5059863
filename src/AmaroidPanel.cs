/*
 * On start, sets the Amaroid id and tag, only in MTN publish mode.
 */
using UnityEngine;

public class AmaroidPanel : MonoBehaviour
{
    void Start()
    {
        if (SaveData.publish_mode == SaveData.Publish_Mode.MTN)
        {
            Amaroid.setAmaroidId("YOUR_AMAROID_ID");
            Amaroid.setTags("1.3.1");
        }
    }
}
