/*
 * Profile panel that fills the name, mobile and email fields from SaveData each time it is enabled
 * and writes them back on Save. The publish mode decides whether the mobile field is editable and
 * whether the unsubscribe button shows, and UnSubKardan routes that button to the MCI or MTN
 * handler. RefreshName updates the displayed name as the input changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ctrl_Profile : MonoBehaviour
{
    public InputField inName;
    public InputField Mobile;
    public InputField Email;
    public Text txtButtonSaveEdit;
    public Text txtShowName;
    public GameObject UnSub;

    private void OnEnable()
    {
        // MCI and MTN lock the mobile field and show unsubscribe; the other listed modes unlock it
        // and hide the button; an unlisted mode leaves both as they were.
        switch (SaveData.publish_mode)
        {
            case SaveData.Publish_Mode.MCI:
                Mobile.interactable = false;
                UnSub.SetActive(true);
                break;
            case SaveData.Publish_Mode.Hw_IR:
                Mobile.interactable = true;
                UnSub.SetActive(false);
                break;
            case SaveData.Publish_Mode.Hw_IN:
                Mobile.interactable = true;
                UnSub.SetActive(false);
                break;
            case SaveData.Publish_Mode.CafeBazar:
                Mobile.interactable = true;
                UnSub.SetActive(false);
                break;
            case SaveData.Publish_Mode.Google_Store:
                Mobile.interactable = true;
                UnSub.SetActive(false);
                break;
            case SaveData.Publish_Mode.MTN:
                Mobile.interactable = false;
                UnSub.SetActive(true);
                break;
            case SaveData.Publish_Mode.Keniya:
                Mobile.interactable = true;
                UnSub.SetActive(false);
                break;
        }
        inName.text = SaveData.UserName;
        // Only the displayed label goes through Fa.Fix; the input keeps the raw text, which is
        // what Save stores.
        txtShowName.text = Fa.Fix(inName.text);
        Mobile.text = SaveData.Mobile;
        Email.text = SaveData.Email;
    }

    public void Save()
    {
        // The method keeps running after the panel is deactivated, so the field values are still
        // read and stored.
        gameObject.SetActive(false);
        SaveData.UserName = inName.text;
        SaveData.Mobile = Mobile.text;
        SaveData.Email = Email.text;
    }

    public void RefreshName()
    {
        string name = inName.text;
        print(name);
        txtShowName.text = Fa.Fix(name);
    }

    public void ClickClose()
    {
        MenuManager.instance.Back();
    }

    public void UnSubKardan()
    {
        // Only MCI and MTN have an unsubscribe action; every other mode does nothing.
        switch (SaveData.publish_mode)
        {
            case SaveData.Publish_Mode.MCI:
                Api_Zalvonex.Instance._UnSubAction();
                break;
            case SaveData.Publish_Mode.MTN:
                MTN.Instance.UnSubAction();
                break;
        }
    }
}
