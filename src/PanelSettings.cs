/*
 * Drives the settings panel's buttons and logs an analytics event for every click except the shop
 * one. Each toggle flips its flag on the shared GameData and swaps the button sprite to match. It
 * then calls SoundManager.UpdateSettings so audio follows the new flag. Start matches both sprites
 * to the stored flags.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class PanelSettings : MonoBehaviour
{
	public Button buttonSound;
	public Button buttonMusic;
	public Sprite spriteSoundOn;
	public Sprite spriteSoundOff;
	public Sprite spriteMusicOn;
	public Sprite spriteMusicOff;

	// Use this for initialization
	void Start ()
	{
		UpdateButtonMusic();
		UpdateButtonSound();
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	public void ButtonRate()
	{
		GoogleAnalyticsManager.GA().LogEvent("Home", "Click", "Rate", 0);
		
		Application.OpenURL("market://details?id=com.example.puzzlegame");
	}
	
	public void ButtonLeaderboard()
	{
		GoogleAnalyticsManager.GA().LogEvent("Home", "Click", "Leaderboard", 0);
		
		// Opens the leaderboard through the active Social platform.
		Social.ShowLeaderboardUI();
	}
	
	public void ButtonSoundToogled() {
		GoogleAnalyticsManager.GA().LogEvent("Home", "Click", "Sound", 0);
		
		GameData gameData = GameData.getSharedGamedata();
		// Flips the stored flag first, so the sprite update and the sound settings both read the
		// new value.
		gameData.isSoundOff = !gameData.isSoundOff;
		UpdateButtonSound();
		SoundManager.UpdateSettings();
	}

	public void ButtonMusicToogled() {
		GoogleAnalyticsManager.GA().LogEvent("Home", "Click", "Music", 0);
		
		GameData gameData = GameData.getSharedGamedata();
		gameData.isMusicOff = !gameData.isMusicOff;
		UpdateButtonMusic();
		SoundManager.UpdateSettings();
	}

	public void ButtonShop()
	{
		// Loads the popup prefab by its Resources path on every click and creates a fresh copy;
		// Resources.Load returns null if nothing exists at that path.
		Canvas resource = Resources.Load<Canvas>("Prefabs/Canvas/Canvas Popup Shop");
		Canvas canvas = Instantiate(resource);
	}
	
	public void ButtonRemoveAds()
	{
		GoogleAnalyticsManager.GA().LogEvent("Home", "Click", "Remove Ads", 0);
		
		// Starts a Soomla purchase of the remove-ads item by its product ID.
		Soomla.Store.StoreInventory.BuyItem(InAppAssets.REMOVE_ADS_PRODUCT_ID);
	}

	void UpdateButtonMusic()
	{
		GameData gameData = GameData.getSharedGamedata();
		// The sprite follows the off flag, so an off flag shows spriteMusicOff.
		if (gameData.isMusicOff)
			buttonMusic.image.sprite = spriteMusicOff;
		else
			buttonMusic.image.sprite = spriteMusicOn;
	}

	void UpdateButtonSound()
	{
		GameData gameData = GameData.getSharedGamedata();
		if (gameData.isSoundOff)
			buttonSound.image.sprite = spriteSoundOff;
		else
			buttonSound.image.sprite = spriteSoundOn;
	}
}
