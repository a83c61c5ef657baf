/*
 * Runs the player's HUD and camera settings. Awake finds the HUD elements by child name under
 * "LEVEL CANVES" and reads the base field of view and sensitivity. Start sets the weapon mode and
 * works out the zoom limit from the gun's range. The weapon mode flag is flipped by the switch
 * button and read by Player, Radarp and SeparateMissileBace through WheponState, and Player
 * reaches the lock marker, lead marker and crosshair through the getters. Zoom changes the
 * first-person lens, input sensitivity and vignette, and the fire and audio-zone methods pass
 * through to Player and PlayerAudio.
 */
using UnityEngine;
using UnityEngine.UI;
using Cinemachine;
using UnityEngine.Rendering.PostProcessing;

[RequireComponent(typeof(CameraShakeControler))]
public class Playerui : MonoBehaviour
{
    private Button wheponSwitshinButton;
    private Inputp inputp;
    private Gun gun;
    private Player player;
    private CameraShakeControler cameraShakeControler;
    private PlayerAudio playerAudio;

    [HideInInspector] public float orignaFieldOfView;
    [Header("Zoom Amuont")]
    public float zoomToPrecentage = 2;
    private PostProcessVolume _postVolum;
    private Vignette _vignette;
    [Header(" ")]
    GameObject crosshair;
    GameObject circelCrossHair;
    GameObject targtinCircle;
    GameObject targetLead;
    GameObject targtLockUI;
    public Camera _camera;
    public CinemachineVirtualCamera cinemachine1Person;
    public CinemachineVirtualCamera cinemachine3Person;
    public CinemachineVirtualCamera activCamera;
    public int activCameraPriorty = 50;
    private Image _targtLockUIColor;
    bool wheponSwitched;
    GameObject levelUi;


    public bool isFirstPerson;
    public bool isThirmal;
    public ThermalCameraScript thermalCameraScript;
    public CinemachineFreeLook mainCamera;
    bool zoomButtonPushed;
    [HideInInspector] public float zoomSensivity;
    private float OrignalFieldOfViewValue;
    private float orginalSensevty;
    private float maxZoomFOV;

    void Awake()
    {
        levelUi = GameObject.Find("LEVEL CANVES");
        inputp = GetComponent<Inputp>();
        gun = GetComponent<Gun>();
        player = gameObject.GetComponent<Player>();
        cameraShakeControler = GetComponent<CameraShakeControler>();
        cameraShakeControler.playerui = this;
        playerAudio = GetComponent<PlayerAudio>();
        // Each lookup needs a child with exactly this name; Find returns null otherwise and the
        // next call throws.
        wheponSwitshinButton = levelUi.transform.Find("Weapons switsh").gameObject.GetComponent<Button>();
        crosshair = levelUi.transform.Find("CrossHair").gameObject;
        circelCrossHair = levelUi.transform.Find("Circle CrossHair").gameObject;
        targtinCircle = levelUi.transform.Find("TargtingCircle").gameObject;
        targtLockUI = levelUi.transform.Find("TargetLock").gameObject;
        targetLead = levelUi.transform.Find("TargetLead").gameObject;
        targetLead.SetActive(false);
        OrignalFieldOfViewValue = cinemachine1Person.m_Lens.FieldOfView;
        // The base sensitivity is a tenth of the turret rotation speed; zooming in halves it.
        orginalSensevty = inputp.turretRotationSpeed/ 10; 
        orignaFieldOfView = cinemachine1Person.m_Lens.FieldOfView;
        _postVolum = _camera.GetComponent<PostProcessVolume>();
        _postVolum.profile.TryGetSettings(out _vignette);
    }
    
    void Start()
    {
        wheponSwitched = false;
        _targtLockUIColor = targtLockUI.GetComponent<Image>();
        // wheponSwitched starts false, so this first call flips it to true and the game opens in
        // gun mode. The listener then flips it on each press.
        ClickedB();
        wheponSwitshinButton.onClick.AddListener(ClickedB);
        thermalCameraScript = Camera.main.GetComponent<ThermalCameraScript>();
        // Example: field of view 60 and gunDistance 600 give Atan2 ≈ 0.0997 rad, so maxZoomFOV ≈
        // 11.42 degrees. zoomToPrecentage is then 11.42/60·100 ≈ 19.035, which is rounded up to
        // two decimals as 19.04.
        float Zoon =Mathf.Atan2(orignaFieldOfView,gun.gunDistance);
         maxZoomFOV =2 * Mathf.Rad2Deg * Zoon;
         zoomToPrecentage = maxZoomFOV/orignaFieldOfView *100;
         zoomToPrecentage = Mathf.Ceil(zoomToPrecentage * 100.0f) / 100.0f;
        // TryGetSettings leaves _vignette null when the profile has no Vignette, and this line
        // would then throw.
        _vignette.active = false;
    }

    void ClickedB()
    {
        if (!wheponSwitched) { wheponSwitched = true; }
        else { wheponSwitched = false; }

        if (wheponSwitched)
        {
            targtinCircle.SetActive(false);
            circelCrossHair.SetActive(true);
            crosshair.SetActive(true);
            // The lock marker is hidden in gun mode; in missile mode Player.Targting shows or
            // hides it.
            targtLockUI.SetActive(false);
        }
        else
        {
            targtinCircle.SetActive(true);
            circelCrossHair.SetActive(false);
            crosshair.SetActive(false);
        }
    }
    public bool WheponState()
    {
        return wheponSwitched;
    }
    public GameObject TargetLuckUi()
    {
        return targtLockUI;
    }
    public GameObject TargetLead()
    {
        return targetLead;
    }
    public Image TargtLockUIColor()
    {
        return _targtLockUIColor;
    }
    public RectTransform CrossHair()
    {
        return crosshair.GetComponent<RectTransform>();
    }


    public void SetCamera(CinemachineVirtualCamera CurentCameraMode, CinemachineVirtualCamera NewCameraMode)
    {
        // Cinemachine shows the highest-priority virtual camera. Moving activCameraPriorty from
        // the current camera to the new one puts two cameras of equal priority p at p-50 and p+50.
        CurentCameraMode.Priority -= activCameraPriorty;
        NewCameraMode.Priority += activCameraPriorty;

        // Update the active camera
        activCamera = NewCameraMode;

    }
    public void ZoomCamera(Transform zoomTo, Transform cameraFollowObjict, float orignalZ)
    {
        if (zoomTo != null)
        {
            Vector3 zoonTarget = zoomTo.position - transform.position;
            // The follower's local z eases toward half the absolute world z gap to zoomTo at rate
            // 5 per second. With null, it returns to orignalZ at rate 10 per second.
            zoonTarget.z = Mathf.Abs(zoonTarget.z / 2);
            cameraFollowObjict.localPosition =
                new Vector3(cameraFollowObjict.localPosition.x, cameraFollowObjict.localPosition.y,
                    Mathf.Lerp(cameraFollowObjict.localPosition.z, zoonTarget.z, 5.0f * Time.deltaTime));
        }
        else
        {
            cameraFollowObjict.localPosition =
                new Vector3(cameraFollowObjict.localPosition.x, cameraFollowObjict.localPosition.y,
                    Mathf.Lerp(cameraFollowObjict.localPosition.z, orignalZ, 10.0f * Time.deltaTime));
        }

    }
    public void ZoomButtonPushed()
    {
        if (zoomButtonPushed) { zoomButtonPushed = false; }
        else { zoomButtonPushed = true; }

    }

public void ZoomCameraFieldOfView(Slider zoomSlider, float zoomPresantige)
    {
        if (isFirstPerson)
        {
            // The slider is inverted. Example with zoomToPrecentage 19.04 and base FOV 60: slider
            // 0 gives (100+19.04)·0.6 ≈ 71.4, and slider 100 gives 19.04·0.6 ≈ 11.42, which is
            // maxZoomFOV. Below 50 the sensitivity is halved, and below 85 the vignette turns on.
            zoomPresantige = 100 - zoomPresantige;
            float zoomTo = (zoomPresantige + zoomToPrecentage) * OrignalFieldOfViewValue / 100;
            cinemachine1Person.m_Lens.FieldOfView = zoomTo;
            if(zoomPresantige < 50) { inputp.sensitivity = orginalSensevty / 2; }
            else { inputp.sensitivity = orginalSensevty;}
            if (zoomPresantige < 85) { _vignette.active = true; }
            else { _vignette.active = false; }
        }
        else { _vignette.active = false; }
    }

    /// <summary>
    /// FireWep and StopedFire let UI button events reach Player's fire methods.
    /// </summary>
    public void FireWep()
    {
        player.FireWhepon();
    }

    public void StopedFire()
    {
        player.StopedFireing();
    }

    public void ToggelAudioZone()
    {
        // The reverb zone is on in first person and off in third person, which also sets the gun
        // echo volume.
        if (isFirstPerson)
        {
            playerAudio.ActivateReverbZone();
        }
        else
        {
            playerAudio.DeactivateReverbZone();
        }
    }

}
