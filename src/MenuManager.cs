/*
 * Drives the main menu as a stack of page states. The bottom entry is MainMenu; going forward
 * pushes a state and activates its page. Back, also bound to Escape, closes the top state, pops it
 * and reactivates the one beneath, or asks to quit when only MainMenu is left. Start pushes that
 * first state, adjusts icons and prefabs for the publish mode, and applies stored settings,
 * writing defaults first when none exist. Message boxes join in through the Message state, whose
 * closing runs Message.Instance.Actions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Purchasing;
using Newtonsoft.Json.Linq;
using UnityEngine.Audio;

public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; Message calls back into the menu through this reference.
    /// </summary>
    public static MenuManager instance = null;
    public enum States { MainMenu, Leaderboard, Profile, Setting, Weapons, Shop, Task, Message, Loading, Quit,Suport }
    /// <summary>
    /// Navigation history, with the visible state on top. MainMenu is pushed in Start and Back
    /// never pops it, so Peek always finds an entry once Start has run.
    /// </summary>
    public Stack<States> stackState = new Stack<States>();
    public Setting _setting;
    public GameObject iconShop;
    public GameObject iconChest;
    public Sprite sp_iconChest;
    public GameObject Logo;
    [Header("Sound Sourse")]
    public AudioSource musicMenu;
    public AudioMixer audioGameHud;
    public AudioMixer audioGameMain;
    [Header("Menu Pages")]
    public GameObject Wait;
    public GameObject PageMain;
    public GameObject PageQuit;
    public GameObject PageProfile;
    public GameObject PageSetting;
    public GameObject PageLeaderboard;
    public GameObject PageWeapons;
    public GameObject PageShop;
    public GameObject PageTask;
    public GameObject PageSuport;
    //------------------------------------------
    
    private void Awake()
    {
       
        instance = this;

    }
    void Start()
    {
        
        if (SaveData.publish_mode == SaveData.Publish_Mode.Keniya)
        {
            Logo.SetActive(false);
        }

        stackState.Push(States.MainMenu);
        // Restores normal time in case a previous scene left it paused or scaled.
        Time.timeScale = 1;

        MainMenu.Instance.Read_Data();

        // Per-store setup: two modes hide the shop icon and swap the chest icon for a wider
        // 290x120 sprite, two show the shop icon, and two instantiate an extra prefab loaded from
        // Resources by name. Modes not listed keep the scene's defaults.
        switch (SaveData.publish_mode)
        {
            case SaveData.Publish_Mode.MCI:
                iconShop.SetActive(false);
                iconChest.GetComponent<Image>().sprite = sp_iconChest;
                iconChest.GetComponent<RectTransform>().sizeDelta = new Vector2(290, 120);
                Instantiate(Resources.Load("MCI") as GameObject);
                break;
            case SaveData.Publish_Mode.Hw_IN:
                iconShop.SetActive(false);
                iconChest.GetComponent<Image>().sprite = sp_iconChest;
                iconChest.GetComponent<RectTransform>().sizeDelta = new Vector2(290, 120);
                break;
            case SaveData.Publish_Mode.Google_Store:
                iconShop.SetActive(true);
                break;
            case SaveData.Publish_Mode.MTN:
                iconShop.SetActive(true);
                Instantiate(Resources.Load("MTN") as GameObject);
                break;
        }

        // Only First_Run writes the language key here, so its presence means default settings were
        // stored on an earlier launch.
        if (PlayerPrefs.HasKey(SaveData.KeyLanguage))
        {
            Run();
   
        }
        else
        {
            First_Run();
        }


    }

    // Update is called once per frame
    void Update()
    {

        // Unity also reports the Android back button as Escape, so either one walks back one page.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Back();
        }
    }
    //--------------------
    public void OpenState(States _state)
    {

        // Message and Loading have no page here; the message box shows itself through
        // Message.Show_Message.
        switch (_state)
        {
            case States.MainMenu:
                PageMain.SetActive(true);
                break;
            case States.Leaderboard:
                PageLeaderboard.SetActive(true);
                break;
            case States.Profile:
                PageProfile.SetActive(true);
                break;
            case States.Setting:
                PageSetting.SetActive(true);
                break;
            case States.Weapons:
                PageWeapons.SetActive(true);
                break;
            case States.Shop:
                PageShop.SetActive(true);
                break;
            case States.Task:
                PageTask.SetActive(true);
                break;
            case States.Message:
                break;
            case States.Loading:
                break;
            case States.Quit:
                PageQuit.SetActive(true);
                break;
            case States.Suport:
                PageSuport.SetActive(true);
                break;
        }
    }
    public void CloseState(States _state)
    {
        // Closing is not always a plain hide: closing Message hides the box and runs its pending
        // action, and closing Profile saves it.
        switch (_state)
        {
            case States.MainMenu:
                PageMain.SetActive(false);
                break;
            case States.Leaderboard:
                PageLeaderboard.SetActive(false);
                break;
            case States.Profile:
                PageProfile.GetComponent<Ctrl_Profile>().Save();
                break;
            case States.Setting:
                PageSetting.SetActive(false);
                break;
            case States.Weapons:
                PageWeapons.SetActive(false);
                break;
            case States.Shop:
                PageShop.SetActive(false);
                break;
            case States.Task:
                PageTask.SetActive(false);
                break;
            case States.Message:
                Message.Instance.Actions();

                break;
            case States.Loading:
                break;
            case States.Quit:
                PageQuit.SetActive(false);
                break;
            case States.Suport:
                PageSuport.SetActive(false);
                break;
        }
    }
    //----------------------------
    public void ShowQuit()
    {
        // Quit is pushed over the current page without closing it, so the quit dialog overlays the
        // menu and NoQuit's Back returns to it.
        stackState.Push(States.Quit);
        OpenState(stackState.Peek());
    }
    
    public void GoToPageProfile()
    {
        // Profile, like Suport, is pushed without closing the page below, so it opens on top of
        // it; Back later closes it and reopens that page.
        stackState.Push(States.Profile);
        if (SaveData.publish_mode == SaveData.Publish_Mode.MTN)
        {
            // Page-view analytics are sent in only one publish mode; every GoTo method repeats the
            // same check.
            Amaroid.submitEventPageView("iw_Profile");
        }
        OpenState(stackState.Peek());
    }
    public void ShowPageMessage()
    {
        // Only records the state so that Back routes through CloseState(Message); the caller,
        // Message.Show_Message, shows the box itself.
        stackState.Push(States.Message);
    }

    public void GoToPageSuport()
    {
        stackState.Push(States.Suport);

        if (SaveData.publish_mode == SaveData.Publish_Mode.MTN)
        {
            Amaroid.submitEventPageView("iw_Suport");
        }

        OpenState(stackState.Peek());
    }
    public void GoToPageSetting()
    {
        // Setting, Leaderboard, Task and Weapons replace the current page: it is closed before the
        // new state is pushed.
        CloseState(stackState.Peek());
        stackState.Push(States.Setting);

        if (SaveData.publish_mode == SaveData.Publish_Mode.MTN)
        {
            Amaroid.submitEventPageView("iw_Setting");
        }
        OpenState(stackState.Peek());
    }
    public void GoToPageLeaderboard()
    {
        CloseState(stackState.Peek());
        stackState.Push(States.Leaderboard);

        if (SaveData.publish_mode == SaveData.Publish_Mode.MTN)
        {
            Amaroid.submitEventPageView("iw_Leaderboard");
        }


        OpenState(stackState.Peek());
    }
    public void GoToPageTask()
    {
        CloseState(stackState.Peek());
        stackState.Push(States.Task);

        if (SaveData.publish_mode == SaveData.Publish_Mode.MTN)
        {
            Amaroid.submitEventPageView("iw_Task");
        }

        OpenState(stackState.Peek());
    }
    public void GoToPageWeapons()
    {
        CloseState(stackState.Peek());
        stackState.Push(States.Weapons);

        if (SaveData.publish_mode == SaveData.Publish_Mode.MTN)
        {
            Amaroid.submitEventPageView("iw_Weapons");
        }
        OpenState(stackState.Peek());
    }
    public void GoToPageShop()
    {

        if (SaveData.publish_mode == SaveData.Publish_Mode.MTN)
        {
            Amaroid.submitEventPageView("iw_Shop");
        }


        // Three publish modes show message 2 in place of the shop. Four close the current page and
        // open the shop like the other GoTo methods. Any other mode does nothing.
        switch (SaveData.publish_mode)
        {
            case SaveData.Publish_Mode.MCI:
                Message.Instance.Show_Message(2, 0, 1);
                break;
            case SaveData.Publish_Mode.Hw_IR:
                Message.Instance.Show_Message(2, 0, 1);
                break;
            case SaveData.Publish_Mode.Hw_IN:
                Message.Instance.Show_Message(2, 0, 1);
                break;
            case SaveData.Publish_Mode.CafeBazar:
                CloseState(stackState.Peek());
                stackState.Push(States.Shop);
                OpenState(stackState.Peek());
                break;
            case SaveData.Publish_Mode.Google_Store:
                CloseState(stackState.Peek());
                stackState.Push(States.Shop);
                OpenState(stackState.Peek());
                break;
            case SaveData.Publish_Mode.MTN:
                CloseState(stackState.Peek());
                stackState.Push(States.Shop);
                OpenState(stackState.Peek());
                break;
            case SaveData.Publish_Mode.Keniya:
                CloseState(stackState.Peek());
                stackState.Push(States.Shop);
                OpenState(stackState.Peek());
                break;
        }

       
    }
    public void Back()
    {
        // At the base of the stack Back offers to quit instead of popping, so MainMenu is never
        // removed.
        if (stackState.Peek() == States.MainMenu)
        {

            ShowQuit();
        }
        else
        {
            // Order matters: the top state is closed, which runs a message's action if it is one,
            // then popped, then the newly exposed state is reopened. Example: stack MainMenu,
            // Setting, Message → the action runs, Message is popped, and the Setting page is set
            // active again.
            CloseState(stackState.Peek());
            stackState.Pop();
            OpenState(stackState.Peek());
        }
    }
    //-----------------------------
    public void YesQuit()
    {

        Application.Quit();
        print("Quit");
    }
    public void NoQuit()
    {
        Back();
    }
    //------------------------------
    public void StartGame()
    {
        if (SaveData.Current_Energy>0&& havebullet())
        {
            GameClass.StartGame();
            Energy.Instance.DecreasEnergy(1);
            GameClass.current.level = 1;
            GameClass.current.mission = 1;
            GameClass.current.loadFromOtherScene = true;

            // Only owned items with ammunition left are carried into the level; an owned weapon
            // with 0 bullets stays behind.
            GameClass.current.WeaponList = GameData.instance.weapons_menu.weapon.FindAll((GameData.Weapons_Menu.Weapons i) => i.IsOwned==true && i.CurrentBullet>0);
            GameClass.current.EquipmentList = GameData.instance.weapons_menu.equipment.FindAll((GameData.Weapons_Menu.Equipments i) => i.IsOwned == true && i.CurrentBullet>0);

            for (int i = 0; i < GameClass.current.WeaponList.Count; i++)
            {
                // In-game ammunition starts as a copy of the stored count; shots fired count against
                // this copy, which the level's results (SyncLeaderBoard) hand back to the stored count.
                GameClass.current.WeaponList[i].CurrenBulletInGame = GameClass.current.WeaponList[i].CurrentBullet;
                print(GameClass.current.WeaponList[i].CurrenBulletInGame);
            }

            LevelLoader.Load("Jungle");
        }
        else
        {
            if (!havebullet())
            {
                Message.Instance.Show_Message(5, 0, 1);
            }
            if (SaveData.Current_Energy < 1)
            {
                Message.Instance.Show_Message(1, 0, 1);
            }
            
        }
        
    }
    /// <summary>
    /// Returns true at the first weapon entry holding more than 0 bullets; an empty list gives
    /// false.
    /// </summary>
    public bool havebullet()
    {
        for (int i = 0; i < GameData.instance.weapons_menu.weapon.Count; i++)
        {
            if (GameData.instance.weapons_menu.weapon[i].CurrentBullet > 0)
            {
                return true;
            }
        }

        return false;
    }
    public void Run ()
    {
        // Applies saved settings without writing anything. Start calls it when the language key
        // shows that settings already exist.
        InputSystem.ControlSensitivity = PlayerPrefs.GetFloat(SaveData.KeyCameraSensitivity);
        InputSystem.ControlMode = PlayerPrefs.GetInt(SaveData.KeyControlState);


        // PlayerPrefs stores these flags as ints. Convert.ToBoolean treats any nonzero value as
        // on, and a missing key reads as 0, which means off.
        bool SoundOnState = Convert.ToBoolean(PlayerPrefs.GetInt(SaveData.KeySoundOnState));

        // On maps to 0 dB and off to -80 dB, the mixer floor, so a stored 1 leaves effects at full
        // level and a 0 silences them. Both mixers must expose parameters named volumeFX and
        // volumeMusic.
        audioGameHud.SetFloat("volumeFX", SoundOnState ? 0 : -80f);
        audioGameMain.SetFloat("volumeFX", SoundOnState ? 0 : -80f);


        bool MusicOnState = Convert.ToBoolean(PlayerPrefs.GetInt(SaveData.KeyMusicOnState));

        audioGameHud.SetFloat("volumeMusic", MusicOnState ? 0 : -80f);
        audioGameMain.SetFloat("volumeMusic", MusicOnState ? 0 : -80f);
        musicMenu.mute = !MusicOnState;


        _setting.SetQuality(PlayerPrefs.GetInt(SaveData.KeyQualityMode));

    }
    public void First_Run()
    {
        // Defaults: sensitivity 2.5, control mode 0, sound and music on, quality 1. Writing the
        // language key here is what sends later launches down the Run path.
        PlayerPrefs.SetInt(SaveData.KeyLanguage, SaveData.DefultLanguage);
        PlayerPrefs.SetFloat(SaveData.KeyCameraSensitivity, 2.5f);
        PlayerPrefs.SetInt(SaveData.KeyControlState, 0);
        PlayerPrefs.SetInt(SaveData.KeySoundOnState, 1);
        PlayerPrefs.SetInt(SaveData.KeyMusicOnState, 1);
        PlayerPrefs.SetInt(SaveData.KeyQualityMode, 1);



        // Written to disk at once, so the defaults survive even if the app exits before Unity's
        // own save on quit.
        PlayerPrefs.Save();

        InputSystem.ControlSensitivity = PlayerPrefs.GetFloat(SaveData.KeyCameraSensitivity);
        InputSystem.ControlMode = PlayerPrefs.GetInt(SaveData.KeyControlState);


        bool SoundOnState = Convert.ToBoolean(PlayerPrefs.GetInt(SaveData.KeySoundOnState));

        audioGameHud.SetFloat("volumeFX", SoundOnState ? 0 : -80f);
        audioGameMain.SetFloat("volumeFX", SoundOnState ? 0 : -80f);


        bool MusicOnState = Convert.ToBoolean(PlayerPrefs.GetInt(SaveData.KeyMusicOnState));

        audioGameHud.SetFloat("volumeMusic", MusicOnState ? 0 : -80f);
        audioGameMain.SetFloat("volumeMusic", MusicOnState ? 0 : -80f);
        musicMenu.mute = !MusicOnState;


        _setting.SetQuality(PlayerPrefs.GetInt(SaveData.KeyQualityMode));

        // Gives the player the first weapon with the default ammunition so that StartGame's checks
        // can pass. The weapon list must hold at least one entry.
        GameData.instance.weapons_menu.weapon[0].IsOwned=true;
        GameData.instance.weapons_menu.weapon[0].CurrentBullet = SaveData.DefultBulletWeapons;
    }

}
