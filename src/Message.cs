/*
 * Shows the single modal message box, with text localised through LanguageText keys or taken from
 * raw strings, and remembers an action code to run when it closes. Each Show_Message pushes the
 * Message state onto MenuManager's stack. ClickButton calls MenuManager.Back, whose CloseState
 * calls Actions, which hides the box and runs the stored action.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class Message : MonoBehaviour
{
    public static Message Instance;
    public GameObject OBJMessage;
    public Text txtMassage;
    public Text txtMassageBtn;
    public Image icon;
    public Sprite[] icons;
    public List<string> listKeyMessage;
    public List<string> ListKeyBotton;

    /// <summary>
    /// Action code for the open message; 0 runs nothing on close. Each new message replaces it.
    /// </summary>
    int Action = 0;

    private void Awake()
    {
        Instance = this;
    }
    public void Show_Message(int _massage, int _btnmassage,int _indexIcon,int _Action=0)
    {
        MenuManager.instance.ShowPageMessage();

        Action = _Action;

        // The indexes must lie within the key lists and the icons array, or these lines throw.
        txtMassage.GetComponent<LanguageText>().key = listKeyMessage[_massage];
        txtMassageBtn.GetComponent<LanguageText>().key = ListKeyBotton[_btnmassage];
        icon.sprite = icons[_indexIcon];
        OBJMessage.SetActive(true);

    }
    public void Show_Message(int _massage, int _btnmassage, int _indexIcon,int _Count,int _Action = 0)
    {
        MenuManager.instance.ShowPageMessage();
        Action = _Action;

        txtMassage.GetComponent<LanguageText>().key = listKeyMessage[_massage];
        txtMassageBtn.GetComponent<LanguageText>().key = ListKeyBotton[_btnmassage];
        icon.sprite = icons[_indexIcon];
        OBJMessage.SetActive(true);
        // Substitutes the count into whatever text the label holds at this point.
        txtMassage.text = Spilite_Message(txtMassage.text,_Count);

    }
    public void Show_Message(string _massage, string _btnmassage, int _indexIcon, int _Action = 0)
    {
        MenuManager.instance.ShowPageMessage();
        Action = _Action;

        txtMassage.GetComponent<LanguageText>().key = string.Empty;
        txtMassageBtn.GetComponent<LanguageText>().key = string.Empty;
        // In this overload each '.' becomes a line break before Fa.Fix runs.
        txtMassage.text = Fa.Fix(Spilite_Message(_massage));
        txtMassageBtn.text = Fa.Fix(_btnmassage);
        OBJMessage.SetActive(true);

    }
    public void ClickButton()
    {
        MenuManager.instance.Back();
    }

   
    public void Actions()
    {
        OBJMessage.SetActive(false);
        switch (Action)
        {
            case 1:
                MainMenu.Instance.Read_Data();
                break;
            case 2:
                Application.Quit();
                print("Quit");
                break;
            case 3:
                SyncLeaderBoard.instanc.Sync_Leader_Board();
                break;
            case 4:
                MenuManager.instance.PageLeaderboard.GetComponent<scLeaderBoard>().ShowLeaderBoardAll();
                break;
        }


    }

    public string Spilite_Message(string _Message,int _Count)
    {
        print(_Message);
        // Example: 'Get @ keys#now' with 3 becomes 'Get 3 keys' and 'now' on two lines.
        _Message = _Message.Replace("@",_Count.ToString());
        _Message = _Message.Replace("#", Environment.NewLine);

        print(_Message);

        return _Message;
    }
    public string Spilite_Message(string _Message)
    {
        print(_Message);
        // Every '.', including one at the end, becomes a line break.
        _Message = _Message.Replace(".", Environment.NewLine);
        print(_Message);

        return _Message;
    }

}
