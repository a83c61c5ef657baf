/*
 * Connects the settings UI to SaveManger. Each setter applies its setting and stores it on
 * saveInstance. Start loads the save and pushes the stored values into the toggles and sliders,
 * and OnDisable writes the save. With levelSettings set, only volume and sensitivity are applied.
 */
using UnityEngine.Audio;
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenu : MonoBehaviour
{

    public bool levelSettings;
    public Toggle[] grapics;
    public Toggle[] frameRate;
    public AudioMixer audioMixer;
    public Slider volumeSlider;
    public Slider sensitivitySlider;
    public Toggle[] controls;
    private void Start()
    {
        LoadSettings();
    }
    public void SetQualty(int qualtyIndex)
    {
        QualitySettings.SetQualityLevel(qualtyIndex);
        SaveManger.saveInstance.qualtyIndex = qualtyIndex;
    }
    public void SetFramRate(int frames)
    {
        // A frame-rate index of 0 gives 30 fps, and any other index gives 60.
        if (frames == 0)
        {
            Application.targetFrameRate = 30;
        }
        else
        {
            Application.targetFrameRate = 60;
        }
        SaveManger.saveInstance.frameRate = frames;
    }
    public void SetControls(int index)
    {
        SaveManger.saveInstance.controls = index;
    }
    public void SetVolume(float volume)
    {
        audioMixer.SetFloat("Game Voiume", volume);
        SaveManger.saveInstance.volume = volume;
    }
    public void SetSensitivity(float sensitivity)
    {
        SaveManger.saveInstance.sensitivty = sensitivity;
    }
    public void LoadSettings()
    {
        SaveManger.saveInstance.Load();

        // The in-level menu touches only volume and sensitivity and leaves quality, frame rate and
        // controls alone.
        if (levelSettings)
        {
            SetVolume(SaveManger.saveInstance.volume);
            volumeSlider.value = SaveManger.saveInstance.volume;
            sensitivitySlider.value = SaveManger.saveInstance.sensitivty;
            return;
        }

        SetQualty(SaveManger.saveInstance.qualtyIndex);
        // Stored indexes are used directly as toggle array positions, so they must fall within the
        // grapics, frameRate and controls arrays.
        grapics[SaveManger.saveInstance.qualtyIndex].isOn = true;
        SetVolume(SaveManger.saveInstance.volume);
        volumeSlider.value = SaveManger.saveInstance.volume;
        SetFramRate(SaveManger.saveInstance.frameRate);
        frameRate[SaveManger.saveInstance.frameRate].isOn = true;
        SetControls(SaveManger.saveInstance.controls);
        controls[SaveManger.saveInstance.controls].isOn = true;
        sensitivitySlider.value = SaveManger.saveInstance.sensitivty;
    }
    private void OnDisable()
    {
        // Closing the menu writes every changed setting to disk.
        SaveManger.saveInstance.Save();
    }

}
