/*
 * Holds the state of the current run in one static instance, current: mode, difficulty, level, and
 * counters for kills, headshots, combos, bullets, time and XP. Reset replaces the instance
 * wholesale, so StartGame and EditorTest begin from default values. EndGame pauses the game and
 * either shows the final results or, on failure, offers a continue until the used continues reach
 * the total.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GameClass
{
    public List<GameData.Weapons_Menu.Weapons> WeaponList = new List<GameData.Weapons_Menu.Weapons>();
    public List<GameData.Weapons_Menu.Equipments> EquipmentList = new List<GameData.Weapons_Menu.Equipments>();
    public Difficulty difficulty;
    public Type type = Type.Editor;
    public bool loadFromOtherScene;
    public string scene;
    public int level;
    public int mission;
    public int headShot;
    public int combo;
    public int kill;
    public int useBullet;
    public float time;
    public int xp;
    public bool LevelIsDone;
    public int currentLevel;
    public bool inLevel;
    public bool isGuest;

    public static GameClass current = new GameClass();
    public enum Type
    {
        Endless,
        Story,
        CutScene,
        /// <summary>
        /// Editor is given value 4, so the integer values 0, 1, 2 and 4 are used and 3 is
        /// unassigned; a new GameClass defaults to Editor.
        /// </summary>
        Editor = 4
    }

    public enum Difficulty
    {
        Easy,
        Medium,
        Hard,
        Expert,
    }

    public static void EditorTest()
    {
        GameClass.Reset();
        GameClass.current.type = Type.Story;
        GameClass.current.difficulty = Difficulty.Medium;
        GameClass.current.kill = 30;
        GameClass.current.headShot = 11;
        GameClass.current.combo = 7;
        GameClass.current.LevelIsDone = true;
    }

    public static void Reset()
    {
        // Replacing the object rather than clearing fields also empties the weapon and equipment
        // lists, and any reference kept to the old instance still holds its old values.
        current = new GameClass();
    }

    public static float GetDefenceValue()
    {
        return 0;
    }

    public static void StartGame()
    {
        GameClass.Reset();
        GameClass.current.inLevel = true;
    }

    public static void EndGame(bool isDone)
    {
        GameManager.Pause();
        if (isDone)
        {
            scInGameMenu.Instance.ShowFinalResult();
            GameClass.current.LevelIsDone = isDone;
        }
        else
        {
            Debug.Log(scContinue.UsedContinue);
            Debug.Log(scContinue.TotalContinue);
            // On failure the results screen appears only when UsedContinue equals TotalContinue;
            // otherwise the continue menu opens. The continue counter and required gem are cleared
            // only on this path.
            if (scContinue.UsedContinue == scContinue.TotalContinue)
            {
                scInGameMenu.Instance.ShowFinalResult();
                GameClass.current.LevelIsDone = isDone;
                scContinue.UsedContinue = 0;
                scContinue.currentRequiredGem = 0;
            }
            else
            {
                scInGameMenu.Instance.ShowContinueMenu();
            }
        }
    }

    public static void IncreaseXP(int value)
    {
        current.xp += value;
    }

    public static void SaveMe()
    {
        GameManager.SaveMe();
    }
}
