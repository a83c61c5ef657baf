/*
 * Turns touch drags and an on-screen joystick into turret rotation. GetTouchInout tracks one
 * finger on the left half of the screen and stores its scaled drag in lookInput, which the Moving
 * and ControllerMove methods read along with the joystick axes. In first person the base and
 * muzzle turn directly and the controller copies the muzzle. In third person the controller turns
 * directly and the base and muzzle chase its yaw and pitch at turretRotationSpeed. Pitch is
 * wrapped to -180..180 and clamped between the two muzzle limits.
 */
using Cinemachine;
using DG.Tweening;
using UnityEngine;

public class Inputp : MonoBehaviour
{

    public float turretRotationSpeed = 2.0f;

    int leftFingerId, rightFingerId;
    public static bool leftFingerStop, rightFingerStop;
    float halfScreenWidth;
    Vector2 lookInput;
    public float sensitivity;

    [SerializeField]
    private Player player;
    [SerializeField]
    private float mozzleMinRotation;
    [SerializeField]
    private float mozzleMaxRotation;

    [SerializeField]
    private Transform controller;
    [SerializeField]
    private Transform bace;
    [SerializeField]
    private Transform mozzle;
    public Joystick joystick;

    PlayerAudio playerAudio;
    Vector2 turn;
    float screenWidth,screenHiget;
    private Quaternion baceStartRot;
    private Quaternion mozStartRot;
    private Vector3 pressPoint;
    private float anglee;
    private Vector3 initialRotation;
    private Vector2 touchStartPos;
    [HideInInspector]
    public float orignalSensivity;
    private void Start()
    {
        playerAudio= GetComponent<PlayerAudio>();

        // -1 means no finger is tracked; a new left-half touch is only claimed while the id is -1,
        // so a second finger there cannot take over.
        leftFingerId = -1;
        leftFingerStop = false;
        rightFingerStop = false;
        rightFingerId = -1;
        // Screen.width and 2 are ints, so the split point is truncated: a width of 1081 gives 540.
        halfScreenWidth = Screen.width / 2;

        // Negated once here so it becomes the lower bound for Mathf.Clamp: an inspector value of
        // 30 lets pitch go down to -30, with mozzleMinRotation as the upper bound.
        mozzleMaxRotation = -mozzleMaxRotation;

        joystick = GameObject.FindGameObjectWithTag("JoyStick").GetComponent<Joystick>();
        sensitivity =SaveManger.saveInstance.sensitivty;
        orignalSensivity = sensitivity;
        // Only the z of this start rotation is reused, to keep the controller's roll fixed in
        // ControllerMove.
        initialRotation = controller.eulerAngles;
    }
    #region RotaterInput

    //basic funcrion to get player tuch inpu
    //sensitivity cotroll rotation speed on x and y
    public  void GetTouchInout()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch t = Input.GetTouch(i);
            switch (t.phase)
            {
                case TouchPhase.Began:
                    if (t.position.x < halfScreenWidth && leftFingerId == -1)
                    {
                        leftFingerId = t.fingerId;
                    }
                    break;

                case TouchPhase.Moved:
                    if (t.fingerId == leftFingerId)
                    {
                        // Drag is scaled by sensitivity and frame time: a delta of (10, 0) with
                        // sensitivity 2 at 0.02 s gives lookInput (0.4, 0), so 0.4 degrees of yaw.
                        lookInput = t.deltaPosition * sensitivity * Time.deltaTime;
                    }
                    break;

                case TouchPhase.Stationary:
                    if (t.fingerId == rightFingerId)
                    {
                        rightFingerStop = false;
                    }
                    if (t.fingerId == leftFingerId)
                    {
                        // lookInput persists between frames, so a finger that stops moving must
                        // zero it or the turret would keep turning by the last drag.
                        lookInput = Vector2.zero;
                    }
                    break;

                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    if (t.fingerId == leftFingerId)
                    {
                        leftFingerId = -1;
                        // Freeing the id lets the next left-half touch be claimed; the static stop
                        // flag is left for other code to read.
                        leftFingerStop = true;

                    }
                    else if (t.fingerId == rightFingerId)
                    {
                        rightFingerId = -1;
                        rightFingerStop = true;
                    }
                    break;
            }
        }
    }

    #endregion

    #region movment
    //basic movment funciton
    //rotates around the player y axis in the selected transform(acctually it rotates around the pivot point of the transform so it has to be set propertly)
    public void MovingBace(bool isFirsPerson)
    {
        if (isFirsPerson)
        {
            bace.Rotate(transform.up, lookInput.x);
        }
        else
        {
            // Third person restores sensitivity and turns the base toward the controller's yaw by
            // at most turretRotationSpeed * deltaTime degrees: 2 at 0.02 s is 0.04 degrees per
            // call.
            sensitivity = orignalSensivity;
            Quaternion targetRotation = Quaternion.Euler(0f, controller.eulerAngles.y, 0f);
            bace.rotation = Quaternion.RotateTowards(bace.rotation, targetRotation, Time.deltaTime * turretRotationSpeed);
        }
    }

    //another basic movment fucntion this one rotates trasforn around the x axis
    //the position is withinn two modifed float varlables
    public void MovingMozzle(bool isFirsPerson)
    {
        if (isFirsPerson)
        {

            Vector3 rota = mozzle.eulerAngles;
            // eulerAngles.x comes back in 0..360, so 350 becomes -10 here; without this a small
            // upward tilt would be clamped as a large angle.
            if (rota.x > 180.0f)
            {
                rota.x -= 360.0f;
            }
            rota.x = Mathf.Clamp(rota.x - lookInput.y,  mozzleMaxRotation, mozzleMinRotation);
            mozzle.rotation = Quaternion.Euler(rota);
        }
        else
        {
            // The muzzle follows only the controller's pitch, keeping its own yaw and roll, at the
            // same capped rate as the base.
            Quaternion targetRotation = Quaternion.Euler(controller.eulerAngles.x,mozzle.eulerAngles.y,mozzle.eulerAngles.z);
            mozzle.rotation = Quaternion.RotateTowards(mozzle.rotation, targetRotation, Time.deltaTime * turretRotationSpeed);
        }

    }
    //this makes it so wepon faces camera
    public void ControllerMove(bool isFirstPerson)
    {
        if (isFirstPerson)
        {
            controller.rotation = mozzle.rotation;

        }
        else
        {
            // Yaw is unbounded; pitch is wrapped and clamped the same way as the muzzle in first
            // person.
            float y = controller.eulerAngles.y + lookInput.x;
            float x = controller.eulerAngles.x - lookInput.y;
      
            if (x > 180.0f)
            {
                x -= 360.0f;
            }
            x = Mathf.Clamp(x, mozzleMaxRotation, mozzleMinRotation);

            controller.rotation = Quaternion.Euler(x, y, initialRotation.z);



        }
    }
    //basicly the same functionality but apllied to joystick
    public void ControllerMoveJoystick(bool isFirstPerson)
    {
        if (isFirstPerson)
        {
            controller.rotation = mozzle.rotation;

        }
        else
        {

            // Joystick axes are scaled by a quarter of sensitivity with no frame time: Horizontal
            // 1 at sensitivity 8 adds 2 degrees per call.
            float y = controller.eulerAngles.y + joystick.Horizontal * (sensitivity / 4);
            float x = controller.eulerAngles.x - joystick.Vertical * (sensitivity / 4);
            if (x > 180.0f)
            {
                x -= 360.0f;
            }

            x = Mathf.Clamp(x, mozzleMaxRotation, mozzleMinRotation);
            controller.rotation = Quaternion.Euler(x, y, initialRotation.z);


        }

    }

    #endregion

    #region JOYSTICK INPUT
    //baisc fucntion for bace movement
    public void MovingBaceJoyStick(bool isFirsPerson)
    {
        if (isFirsPerson)
        {
            bace.Rotate(transform.up, joystick.Horizontal * (sensitivity / 4));
        }
        else
        {
            sensitivity = orignalSensivity;
            Quaternion targetRotation = Quaternion.Euler(0f, controller.eulerAngles.y, 0f);

            bace.rotation = Quaternion.RotateTowards(bace.rotation, targetRotation, Time.deltaTime * turretRotationSpeed);
        }
    }

    //basic fucntion for vertical mozzle movoment
    public void MovingMozzleJoyStick(bool isFirsPerson)
    {
        if (isFirsPerson)
        {

            Vector3 rota = mozzle.eulerAngles;
            if (rota.x > 180.0f)
            {
                rota.x -= 360.0f;
            }
            rota.x = Mathf.Clamp(rota.x - joystick.Vertical * (sensitivity / 4), mozzleMaxRotation, mozzleMinRotation);
            mozzle.rotation = Quaternion.Euler(rota);
        }
        else
        {
            Quaternion targetRotation = Quaternion.Euler(controller.eulerAngles.x, mozzle.eulerAngles.y, mozzle.eulerAngles.z);
            mozzle.rotation = Quaternion.RotateTowards(mozzle.rotation, targetRotation, Time.deltaTime * turretRotationSpeed);
        }
    }

    //updates sensitivity to the saved value, only in third person
    public void ChangeSensitivity(bool isfirstporsion)
    {
        // Both values are updated so the reset to orignalSensivity in MovingBace and
        // MovingBaceJoyStick keeps the new saved setting.
        if (!isfirstporsion && sensitivity != SaveManger.saveInstance.sensitivty)
        {
            sensitivity = SaveManger.saveInstance.sensitivty;
            orignalSensivity = SaveManger.saveInstance.sensitivty;
        }
    }
    #endregion

    public int LeftFingerId()
    {
        return leftFingerId;

    }
    public int RightFingerId()
    {
        return rightFingerId;

    }
}
