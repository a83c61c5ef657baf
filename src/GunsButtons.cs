/*
 * Acts as a hold-to-fire area. A press relays enter and down events to button1 and moves the
 * button graphic under the finger. A release moves the graphic back, relays exit and up events,
 * and calls levelUi.StopedFireing. SwitshButton swaps between the gun and missile buttons.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GunsButtons : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public LevelUi levelUi;

    private RectTransform baseRect = null;
  
    public RectTransform button;
    private Vector2 buttonStartPos;
    private Camera cam;

    [HeaderAttribute("Whepons Buttons for Switshing")]

    public GameObject gunButton;
    public GameObject missleButton;
    private Button gunButtButt;
    private Button missileButtButt;
    [HeaderAttribute("  ")]
    public Button button1;


    private RectTransform gunRect;
    private RectTransform missileRect;


    bool isGun;


    private void Awake()
    {
        baseRect = GetComponent<RectTransform>();

        gunButtButt = gunButton.GetComponent<Button>();
        missileButtButt = missleButton.GetComponent<Button>();
        gunRect= gunButton.GetComponent<RectTransform>();
        missileRect = missleButton.GetComponent<RectTransform>();
    }

    private void Start()
    {
        missleButton.SetActive(false);

        // Saved as a world position and restored on release, for whichever rect is current at that
        // moment.
        buttonStartPos = button.position;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Simulate the pointer down event on the button
        PointerEventData tempPointerData = new PointerEventData(EventSystem.current);
        // These synthetic events make button1 behave as if pressed, even though the touch landed
        // on this object.
        ExecuteEvents.Execute(button1.gameObject, tempPointerData, ExecuteEvents.pointerEnterHandler);
        ExecuteEvents.Execute(button1.gameObject, tempPointerData, ExecuteEvents.pointerDownHandler);



        // Update the position of the button rect based on the input
        button.anchoredPosition = ScreenPointToAnchoredPosition(eventData.position);
    }



    public void OnPointerUp(PointerEventData eventData)
    {
        
        button.position = buttonStartPos;


        PointerEventData tempPointerData = new PointerEventData(EventSystem.current);
        ExecuteEvents.Execute(button1.gameObject, tempPointerData, ExecuteEvents.pointerExitHandler);
        ExecuteEvents.Execute(button1.gameObject, tempPointerData, ExecuteEvents.pointerUpHandler);
        levelUi.StopedFireing();
    }
    protected Vector2 ScreenPointToAnchoredPosition(Vector2 screenPosition)
    {

        Vector2 localPoint = Vector2.zero;

        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(baseRect, screenPosition, cam, out localPoint))
        {
            // Converts the local point to an anchored position. Example: baseRect 200×200, pivot
            // and anchorMax both (0.5, 0.5) and localPoint (30, -20). pivotOffset is (100, 100),
            // and subtracting (100, 100) leaves (30, -20).
            Vector2 pivotOffset = baseRect.pivot * baseRect.sizeDelta;
            return localPoint - (button.anchorMax * baseRect.sizeDelta) + pivotOffset;
        }

        return Vector2.zero;
    }


    public void SwitshButton()
    {
        // isGun starts false, so the first call shows the missile button. True means the missile
        // button is current, and the next call swaps back to the gun button.
        if (isGun)
        {
            gunButton.SetActive(true);
            button1 = gunButtButt;
            button = gunRect;
            isGun = false;
            missleButton.SetActive(false);
        }
        else 
        {
            missleButton.SetActive(true);
            button1 = missileButtButt;
            button = missileRect;
            isGun = true;
            gunButton.SetActive(false);
        }
    }

}
