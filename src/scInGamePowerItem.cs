/*
 * Runs one in-game power-up button. Bind takes the equipment's data, shows its remaining count and
 * keeps its name. Use starts the process coroutine, which spends one unit and switches on the name
 * to start the effect. It then drains the Filler image over the effect time, turns off the effects
 * that last, and hides the button once none remain. DeActive ends a running timer early the same way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class scInGamePowerItem : MonoBehaviour {
    public string itemName;
    public Text TotalItem;
    public Image Icon;
    public Image Filler;
    GameData.Weapons_Menu.Equipments data;
    /// <summary>
    /// Stops a second run from starting while one is active. It is set at the start of process and
    /// cleared at its end or in DeActive.
    /// </summary>
    bool isProcessing;

    /// <summary>
    /// Must be called before Use, because process reads data without a null check.
    /// </summary>
    public void Bind(GameData.Weapons_Menu.Equipments data)
    {
        this.TotalItem.text = data.CurrentBullet.ToString();
        this.itemName = data.Object_Equipment.Name;
        this.data = data;
    }

    public void Use()
    {
        // Taps made while an effect is running are ignored.
        if (!isProcessing)
        {
            // Started by name so that DeActive can stop it with StopCoroutine("process").
            StartCoroutine("process");
        }
    }

    bool Exist()
    {
        // True while at least one unit is left.
        return data.CurrentBullet >= 1;
    }

    IEnumerator process()
    {
        isProcessing = true;
       
        yield return true;
        data.CurrentBullet--;
        // The timer lasts data.time but at least 5 seconds; for example, time 3 gives 5 and time 8
        // gives 8. Grenade still receives the raw data.time.
        var wait = Mathf.Max(5, data.time);
        switch (itemName)
        {
            case "Grenade":
                FPSPlayer.ThrowGrenade(data.time);
                break;
            case "NPC":
                break;
            case "SlowMotion":
                SlowMotionPowerup.Active();
                break;
            case "AirSupport":
                AirForce.Active();
                break;
            case "Artillery":
                Artillery.Active();
                break;
            case "Sheild":
                ShieldPowerup.Active();
                break;
            case "NoReload":
                NoReloadedPowerup.Active();
                break;
            case "NightVisionCamera":
                ImageEffectManager.SetCameraEffect(ImageEffectManager.CameraEffect.nightVision);
                break;
            case "TemperatureCamera":
                ImageEffectManager.SetCameraEffect(ImageEffectManager.CameraEffect.temperature);
                break;
            case "AutoAim":
                FPSPlayer.AutoAimPowerUp(true);
                break;
        }
        TotalItem.text = data.CurrentBullet.ToString();
        float t = wait;
       
        // The filler starts full and holds for 0.2 s before draining.
        Filler.fillAmount=1;
        yield return new WaitForSeconds(.2f);
        while (t > 0f)
        {
            t -= Time.deltaTime;
            // Drains linearly; for example, with wait 5, the fill is 0.5 after 2.5 s. Both this
            // and WaitForSeconds use scaled time, so any change to Time.timeScale stretches or
            // shortens the effect.
            Filler.fillAmount = (t) / wait;
            yield return true;
        }
        Filler.fillAmount = 0;
        SwitchOff();
    }

    void SwitchOff()
    {
        // Only effects with a lasting state are turned off here. Grenade, AirSupport and Artillery
        // have no case, so for them the timer serves only as a cooldown.
        switch (itemName)
        {
            case "NPC":
                break;
            case "SlowMotion":
                SlowMotionPowerup.DeActive();
                break;
            case "Sheild":
                ShieldPowerup.DeActive();
                break;
            case "NoReload":
                NoReloadedPowerup.DeActive();
                break;
            case "AutoAim":
                FPSPlayer.AutoAimPowerUp(false);
                break;
            case "NightVisionCamera":
            case "TemperatureCamera":
                ImageEffectManager.SetCameraEffect(ImageEffectManager.CameraEffect.normal);
                break;
        }
        isProcessing = false;
        // The button stays visible while units remain and is hidden once the last one is spent.
        if (!Exist())
            this.gameObject.SetActive (false);
    }
	
    /// <summary>
    /// Stops the timer, empties the fill and ends as the timer does: the effect is switched off and
    /// the button hidden once none remain. The spent unit is not returned.
    /// </summary>
    public void DeActive()
    {
        if (isProcessing)
        {
            StopCoroutine("process");
            Filler.fillAmount = 0;
            SwitchOff();
        }
    }
}
