/*
 * Makes a UI button a hold-to-fire control: pointer down and up set isPressed, and while it stays
 * set Update calls LevelUi.FireButton every frame and copies the shared static missile count into
 * the label.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class FireButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public LevelUi levelUi;

    public TMP_Text missileCount;
    public bool isPressed;

    public bool isMissileFireButtone;
    private void Start()
    {
        if (missileCount != null)
        {
            missileCount.text = MisselLauncher.numberOfMissles.ToString();
        }
    }


    private void Update()
    {
        if (isPressed)
        {
            levelUi.FireButton();
            if (missileCount != null)
            {
                missileCount.text = MisselLauncher.numberOfMissles.ToString();
            }
        }
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        //to jest event obslugi
        isPressed = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        //to jest event obslugi
        isPressed = false;
        // Missile buttons skip StopedFireing on release, so only the gun button ends firing.
        if (!isMissileFireButtone)
        {
            levelUi.StopedFireing();
        }
    }
}
