using UnityEngine;

/// <summary>
/// Starts the next wave: counts it (the level starts at zero, GameManager.Awake), sets it as the
/// difficulty wave, shows its title with a timeOut second countdown and passes on when that ends.
/// </summary>
[AddComponentMenu("NodeSystem/WaveNode")]
public class WaveNode : NodeBase {
	public static int lastWaveNumber;
	public int timeOut = 3;

	public override void Process () {
		isWorking = true;
		lastWaveNumber++;
		GameManager.P.currentWave = lastWaveNumber;
		HUD_Wave.Show (lastWaveNumber, timeOut, () => EndProcess (false));
	}
}
