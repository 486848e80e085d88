/*
 * Settings dialog. Awake caches the sliders, checkboxes and the scene's sound manager. Show copies
 * the stored tilt, sensitivity and volume settings into the controls and applies both volumes.
 * Each slider and checkbox callback writes its change back to LocalDB, keeping the tilt and button
 * checkboxes opposite each other. The back button goes to the main menu, or inside the game dialog
 * to the game-over or pause screen depending on game state.
 */
using UnityEngine;
using NorvaDex.Core;
using NorvaDex.Interfaces;
using NorvaDex.Patterns;

public class OptionDlg : BaseUI
{
    private IceSoundManager soundManager;

    private UISlider gravitySensorSlider;

    private UICheckbox gravitySensorCheckbox;

    private UICheckbox buttonCheckbox;

    private UISlider musicVolumeSlider;

    private UISlider soundVolumeSlider;
    

    void Update()
    {

    }

    void Awake()
    {
        // Turns off per-frame Update calls for this component; visibility is handled through
        // selfEnabled.
        enabled = false;
        gravitySensorSlider = transform.Find("DragPanel/ItemLayer/GravitySensor").GetComponent<UISlider>();
        gravitySensorCheckbox = transform.Find("DragPanel/ItemLayer/GravitySensor/Checkbox").GetComponent<UICheckbox>();
        musicVolumeSlider = transform.Find("DragPanel/ItemLayer/MusicVolume").GetComponent<UISlider>();
        soundVolumeSlider = transform.Find("DragPanel/ItemLayer/SoundVolume").GetComponent<UISlider>();
        // Takes the first sound manager found in the scene; Show and both volume callbacks call
        // into it.
        soundManager = FindObjectOfType(typeof(IceSoundManager)) as IceSoundManager;
        buttonCheckbox = transform.Find("DragPanel/Button").GetComponent<UICheckbox>();
    }



    /// <summary>
    /// Visibility is switched on the whole GameObject and its children rather than on this
    /// component.
    /// </summary>
    protected override bool selfEnabled
    {
        get
        {
            return gameObject.active;
        }
        set
        {
            gameObject.SetActiveRecursively(value);
        }
    }

    public override void Show()
    {
        base.Show();
        gravitySensorCheckbox.isChecked = LocalDB.isGravitySensor;
        // The button checkbox is set to the opposite of tilt, so one control mode appears checked.
        buttonCheckbox.isChecked = !LocalDB.isGravitySensor;
        gravitySensorSlider.sliderValue = LocalDB.gravitySensor;
        musicVolumeSlider.sliderValue = LocalDB.musicVolume;
		// Applying the stored volumes here makes the sound manager match the sliders each time the
		// dialog opens.
		soundManager.SetChannelVolume ("Music", LocalDB.musicVolume);
        soundVolumeSlider.sliderValue = LocalDB.soundVolume;
		soundManager.SetChannelVolume ("Sound", LocalDB.soundVolume);
    }

    void OnClick()
    {
        IFacade facade = Facade.Instance;
        facade.SendNotification(Notifications.PLAY_SOUND, "click");
        GameObject go = UICamera.lastHit.collider.gameObject;
        switch (go.name)
        {
            case "backBtn":
                // Where back leads depends on the parent's name: under MainUI it shows the main
                // menu; under GameDlg it sends game over when the game has ended and pause
                // otherwise.
                if (transform.parent.name == "MainUI")
                {
                    facade.SendNotification(Notifications.SHOW_MAIN);
                }
                if (transform.parent.name == "GameDlg")
                {
                    int state =  Game.Instance.state;
                    if (state == Game.ST_OVER)
                    {
                        facade.SendNotification(Notifications.GAME_OVER);

                    }
                    if (state != Game.ST_OVER)
                    {
                        facade.SendNotification(Notifications.PAUSE_GAME);

                    }
                }
                this.Hide();
                break;
            case "rate":
                facade.SendNotification(Notifications.SHOW_RATE, gameObject);
                break;
            
        }
    }

    void OnSliderChangeGravitySensor()
    {
        IFacade facade = Facade.Instance;
        facade.SendNotification(Notifications.PLAY_SOUND, "click"); 
        // Slider callbacks play the click sound and store the new value straight away.
        LocalDB.gravitySensor = gravitySensorSlider.sliderValue;
    }

    void OnSliderChangeMusicVolume()
    {
        IFacade facade = Facade.Instance;
        facade.SendNotification(Notifications.PLAY_SOUND, "click");
        float volume = musicVolumeSlider.sliderValue;
        LocalDB.musicVolume = volume;
		soundManager.SetChannelVolume ("Music", volume);
    }
    void OnSliderChangeSoundVolume()
    {
        IFacade facade = Facade.Instance;
        facade.SendNotification(Notifications.PLAY_SOUND, "click");
        float volume = soundVolumeSlider.sliderValue;
        LocalDB.soundVolume = volume;
		soundManager.SetChannelVolume ("Sound", volume);
        // Only the sound-volume slider also sends the volume-change notification.
        facade.SendNotification(Notifications.CHANGE_SOUNDVOLUME);
    }

    void OnActivateGravitySensor()
    {

        IFacade facade = Facade.Instance;
        facade.SendNotification(Notifications.PLAY_SOUND, "click");
        // The tilt flag follows the tilt checkbox, and the button checkbox is set to the opposite
        // value.
        LocalDB.isGravitySensor = gravitySensorCheckbox.isChecked;
        if (gravitySensorCheckbox.isChecked)
        {
            buttonCheckbox.isChecked = false;
        }
        else
        {
            buttonCheckbox.isChecked = true;
        }
    }

    void OnActivateButton()
    {

        IFacade facade = Facade.Instance;
        facade.SendNotification(Notifications.PLAY_SOUND, "click");
        // Checking the button checkbox turns tilt off; unchecking it turns tilt on, and the tilt
        // checkbox is updated to match.
        if (buttonCheckbox.isChecked)
        {
            gravitySensorCheckbox.isChecked = false;
            LocalDB.isGravitySensor = false;
        }
        else
        {
            gravitySensorCheckbox.isChecked = true;
            LocalDB.isGravitySensor = true;
        }
    }
}
