/*
 * Mutes and restores the music and sound sliders. Turning one off saves its value and sets it to
 * zero; turning it on writes the saved value back.
 */
using UnityEngine;

public class SetingManager : MonoBehaviour {

	public GameObject MusicScroll;
	public GameObject SoundScroll;

	private float _musicValue;
	private float _soundValue;
	
	private bool  _musicState = true;
	private bool _soundState = true;
	// Use this for initialization
	void Start () {
	
	}
	
	void OnDestroy()
	{
		MRelease.ClearAllObjectPoint(this);
	}
	
	/// <summary>
	/// Mark the music slider.
	/// </summary>
	void MusicOn(){
		// Example: with the slider at 0.7, MusicOff saves 0.7 and sets 0; a second MusicOff is
		// ignored, so 0.7 is not overwritten with 0, and MusicOn restores 0.7.
		if (_musicState == false){
			UISlider scroll = MusicScroll.GetComponent<UISlider>();
			scroll.sliderValue = _musicValue;
			_musicState = true;
		}
	}
	
	void SoundOn(){
		if (_soundState == false){
			UISlider scroll = SoundScroll.GetComponent<UISlider>();
			scroll.sliderValue = _soundValue;
			_soundState = true;
		}
	}
	
	void MusicOff(){
		if (_musicState == true){
			UISlider scroll = MusicScroll.GetComponent<UISlider>();
			_musicValue = scroll.sliderValue;
			scroll.sliderValue = 0;
			_musicState = !_musicState;
			Debug.Log("Music Off Trst! State:" + _musicState.ToString ());
		}
	}
	
	void SoundOff(){
		if (_soundState == true){
			UISlider scroll = SoundScroll.GetComponent<UISlider>();
			_soundValue = scroll.sliderValue;
			scroll.sliderValue = 0;
			_soundState = !_soundState;
		}
	}
	
/// <summary>
/// Mark the slider value change function. It cound evenated all slider be changed.
/// </summary>
	void OnMusicSliderChange(){
		// Moving the slider by hand counts as turning it on, so a later MusicOff saves the new
		// position and MusicOn no longer restores the old one.
		if (_musicState == false){
			_musicState = !_musicState;
		}
	}
	
	void OnSoundSliderChange(){
		if (_soundState == false){
			_soundState = !_soundState;
		}
	}
}
