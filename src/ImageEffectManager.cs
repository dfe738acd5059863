/*
 * Drives the camera's post effects each frame, in edit mode too. During play it sets the blood
 * overlay from player health. It sets ambient occlusion, bloom, motion blur and three screen tint
 * sprites from the current area profile of CameraEffectSystem. SetCameraEffect switches between
 * thermal, night-vision and normal overlays through global shader values and renderer toggles; it
 * does nothing until Start has stored the instance.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

[ExecuteInEditMode]
public class ImageEffectManager : MonoBehaviour
{
	public SpriteRenderer upColorSpriteRenderer;

	public SpriteRenderer midColorSpriteRenderer;

	public SpriteRenderer downColorSpriteRenderer;

	public ScreenSpaceAmbientOcclusion screenSpaceAmbientOcclusion_DefCamera;

	public MotionBlur motionBlur;

	public BloomOptimized bloomOptimized;

	public NoiseAndGrain cameraNoize;

	public Renderer temperatureEffectRenderer;

	public Renderer nightVisionEffectRenderer;

	public ScreenBlood screenBlood;

	public Texture temperatureRimTexture;

	public Texture nightVisionRimTexture;

	private static ImageEffectManager insatnce;

	private void Start()
	{
		ImageEffectManager.insatnce = this;
		ImageEffectManager.SetCameraEffect(ImageEffectManager.CameraEffect.normal);
	}

	private void Update()
	{
		if (Application.isPlaying)
		{
			// Blood grows as health falls. For example, health 0.25 gives a value of 0.75 and an
			// additive of 0.1875 that pulses by up to 0.0375.
			float health = Mathf.Clamp01(FPSPlayer.GetHealth());
			this.screenBlood.value = Mathf.Lerp(1f, 0f, health);
			this.screenBlood.additive = Mathf.Lerp(0.25f + Mathf.Sin(Time.time * 5f) * 0.05f, 0f, health);
		}
		CameraEffectProfile currentStateAreaEffect = CameraEffectSystem.instance.currentStateAreaEffect;
		// Each effect is switched off when its strength is at or below 0.01. Ambient occlusion
		// uses radius times intensity, and profile intensities are scaled by 4 for it and by 2 for
		// bloom.
		this.screenSpaceAmbientOcclusion_DefCamera.enabled = (currentStateAreaEffect.ambientOcclusion.radius * currentStateAreaEffect.ambientOcclusion.intensity > 0.01f);
		this.screenSpaceAmbientOcclusion_DefCamera.m_Radius = currentStateAreaEffect.ambientOcclusion.radius;
		this.screenSpaceAmbientOcclusion_DefCamera.m_OcclusionIntensity = currentStateAreaEffect.ambientOcclusion.intensity * 4f;
		this.bloomOptimized.enabled = (currentStateAreaEffect.bloom.intensity > 0.01f);
		this.bloomOptimized.intensity = currentStateAreaEffect.bloom.intensity * 2f;
		this.bloomOptimized.blurSize = currentStateAreaEffect.bloom.blurSize;
		this.bloomOptimized.threshold = currentStateAreaEffect.bloom.threshold;
		this.motionBlur.enabled = (currentStateAreaEffect.motionBlur.intensity > 0.01f);
		this.motionBlur.intensity = currentStateAreaEffect.motionBlur.intensity;
		Color color = currentStateAreaEffect.screenColor.upColor;
		this.upColorSpriteRenderer.color = currentStateAreaEffect.screenColor.upColor;
		// A tint sprite shows only if Intencity exceeds 0.0001, so black or fully transparent
		// colours hide it.
		this.upColorSpriteRenderer.enabled = (this.Intencity(color) > 0.0001f);
		color = currentStateAreaEffect.screenColor.midColor;
		this.midColorSpriteRenderer.color = currentStateAreaEffect.screenColor.midColor;
		this.midColorSpriteRenderer.enabled = (this.Intencity(color) > 0.0001f);
		color = currentStateAreaEffect.screenColor.downColor;
		this.downColorSpriteRenderer.color = currentStateAreaEffect.screenColor.downColor;
		this.downColorSpriteRenderer.enabled = (this.Intencity(color) > 0.0001f);
	}

	/// <summary>
	/// Thermal and night vision each set their rim texture, full rim blend, camera noise and their
	/// own renderer. Any other value zeroes the blend and turns all three off, leaving the last
	/// texture bound.
	/// </summary>
	public static void SetCameraEffect(ImageEffectManager.CameraEffect effect)
	{
		if (ImageEffectManager.insatnce)
		{
			if (effect == ImageEffectManager.CameraEffect.temperature)
			{
				Shader.SetGlobalTexture("_cameraEffectRim", ImageEffectManager.insatnce.temperatureRimTexture);
				Shader.SetGlobalFloat("_cameraEffectRimLerpValue", 1f);
				ImageEffectManager.insatnce.cameraNoize.enabled = true;
				ImageEffectManager.insatnce.nightVisionEffectRenderer.enabled = false;
				ImageEffectManager.insatnce.temperatureEffectRenderer.enabled = true;
			}
			else if (effect == ImageEffectManager.CameraEffect.nightVision)
			{
				Shader.SetGlobalTexture("_cameraEffectRim", ImageEffectManager.insatnce.nightVisionRimTexture);
				Shader.SetGlobalFloat("_cameraEffectRimLerpValue", 1f);
				ImageEffectManager.insatnce.cameraNoize.enabled = true;
				ImageEffectManager.insatnce.nightVisionEffectRenderer.enabled = true;
				ImageEffectManager.insatnce.temperatureEffectRenderer.enabled = false;
			}
			else
			{
				Shader.SetGlobalFloat("_cameraEffectRimLerpValue", 0f);
				ImageEffectManager.insatnce.cameraNoize.enabled = false;
				ImageEffectManager.insatnce.nightVisionEffectRenderer.enabled = false;
				ImageEffectManager.insatnce.temperatureEffectRenderer.enabled = false;
			}
		}
	}

	private float Intencity(Color c)
	{
		// Adds the RGB channels and weights the sum by alpha; for example, (0.2, 0.2, 0.2, 0.5)
		// gives 0.3.
		return (c.r + c.g + c.b) * c.a;
	}

	public enum CameraEffect
	{
		temperature,
		nightVision,
		normal
	}
}
