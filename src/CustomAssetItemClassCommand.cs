/*
 * Serializable command entry: a command, a value command and one slot each for number, vector,
 * object, colour and text values.
 */
using System;
using UnityEngine;

[Serializable]
public class CustomAssetItemClassCommand
{
    public GameCommands command = GameCommands.None;
    public GameCommands valueCommand = GameCommands.None;
    public float numberValueCommand;
    public Vector3 vector3ValueCommand;
    public UnityEngine.Object objectValueCommand;
    public Color colorValueCommand;
    public string textValueCommand = string.Empty;
}
