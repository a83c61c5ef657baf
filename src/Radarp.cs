/*
 * Scans for enemies and draws the radar. Each frame, OverlapSphere gathers colliders on the
 * "enemy" layer within radarRadios into enemyInsidZoon, which Player reads for targeting. A list
 * of UI points is grown or shrunk to match that count. Each point is placed at its enemy's world
 * position, and points for stealth enemies are hidden. Start links the radar camera and canvas and
 * places the player and objective indicators. While radarAnimation is true, the rotator and sweep
 * turn each frame.
 */
using System.Collections.Generic;
using UnityEngine;


public class Radarp : MonoBehaviour
{
    public Playerui playerui;
    [SerializeField] private List<GameObject> enemyUiImage = new List<GameObject>();
    public Collider[] enemyInsidZoon;
    private int enemyLayr;
    [SerializeField] private float radarRadios;
    [SerializeField] private Camera radarCamera;
    [SerializeField] private GameObject radarCanvas;
    [SerializeField] private GameObject radarSweepUi;
    [SerializeField] private GameObject enemyUiPoint;
    [SerializeField] private float enemyUiPointOffset;
    [SerializeField] private GameObject playerUiIndicator;
    [SerializeField] private GameObject playerUiFolow;
    [SerializeField] private GameObject targetUiIndicator;
    private TaScolecter taScolecter;
    [Header("RADAR ROTATOR")]
    public bool radarAnimation;
    [SerializeField] private Transform rotationPlace;
    [SerializeField] private float radarRotationSpeed;
    void Start()
    {
        // Needs scene objects named "Camera_radar", "radar canves" and "main_level", or the
        // lookups throw.
        radarCamera = GameObject.Find("Camera_radar").GetComponent<Camera>();
        radarCanvas = GameObject.Find("radar canves");
        // The sweep image is taken as the canvas's second child.
        radarSweepUi = radarCanvas.transform.GetChild(1).gameObject;

        if (radarAnimation)
        {
            radarSweepUi.SetActive(true);
        }
        else
        {
            radarSweepUi.SetActive(false);
        }
        // Offsets the sweep's starting angle by the rotator's yaw so the two start aligned.
        radarSweepUi.transform.localEulerAngles = new Vector3(0f, 0f, radarSweepUi.transform.localEulerAngles.z + rotationPlace.localEulerAngles.y);
        playerui = GetComponent<Playerui>();
        // An orthographic size is half the view height, so a size equal to the radius makes the
        // radar view span the scan sphere's diameter.
        radarCamera.orthographicSize = radarRadios;
        // Builds a one-bit layer mask. If no layer is named "enemy", NameToLayer returns -1, and
        // C# masks the shift count so the bit becomes bit 31.
        enemyLayr = 1 << LayerMask.NameToLayer("enemy");
        playerUiIndicator = Instantiate(playerUiIndicator);
        playerUiIndicator.transform.position = new Vector3(0f, 350f, 0f);
        taScolecter = GameObject.Find("main_level").GetComponent<TaScolecter>();

        foreach (Transform target in taScolecter.targets)
        {
            // Created under the target and then moved under the canvas with worldPositionStays
            // false; every indicator is placed at height 350, like the player indicator.
            var targetRedar =  Instantiate(targetUiIndicator, target);
            targetRedar.transform.SetParent(radarCanvas.transform,false);
            targetRedar.transform.position = new Vector3(target.position.x, 350f, target.position.z);
            taScolecter.targetUI.Add(targetRedar);
        }
    }

    private void Update()
    {
        RadarScanAndUi();
        if (radarAnimation)
        {
            RadarRotator();
            RadarSweep();
        }
    }

    void RadarScanAndUi()
    {
        playerUiIndicator.transform.SetParent(radarCanvas.transform);
        playerUiIndicator.transform.rotation = Quaternion.Euler(new Vector3(enemyUiPointOffset, 270f, playerUiFolow.transform.eulerAngles.y * -1f));

        enemyInsidZoon = Physics.OverlapSphere(transform.position, radarRadios, enemyLayr);



        // Each pass fixes a count mismatch by one point, or positions one point once the counts
        // match. Example: 3 enemies and 1 point adds points at i=0 and i=1, and only i=2 gets
        // positioned that frame. With 1 enemy and 3 points, one point is removed per frame.
        for (int i = 0; i < enemyInsidZoon.Length; i++)
        {
            // update the UI object count and instantiate new objects as necessary
            if (enemyInsidZoon.Length > enemyUiImage.Count)
            {
                GameObject enemyRedarPoint = Instantiate(enemyUiPoint, radarCanvas.transform);
                enemyRedarPoint.transform.SetParent(radarCanvas.transform);
                enemyUiImage.Add(enemyRedarPoint);

            }
            else if (enemyInsidZoon.Length < enemyUiImage.Count)
            {
                Destroy(enemyUiImage[i]);
                enemyUiImage.RemoveAt(i);
            }

            //update UIpoints possition acording to eneme posision
            else if (enemyInsidZoon[i].tag != "Enemy Stealth")
            {
                Vector3 enemyWorldPosition = enemyInsidZoon[i].transform.position;
                enemyUiImage[i].transform.position = enemyWorldPosition;
                enemyUiImage[i].transform.rotation = Quaternion.Euler(new Vector3(enemyUiPointOffset, 0f, enemyInsidZoon[i].transform.eulerAngles.y * -1f));
                enemyUiImage[i].SetActive(true);
            }
            else { enemyUiImage[i].SetActive(false); }
        }
        // With no enemies the loop never runs, so every point is destroyed here instead.
        if (enemyInsidZoon.Length == 0)
        {
            // remove all UI objects if there are no more enemies in the zone
            foreach (var enemyUI in enemyUiImage)
            {
                Destroy(enemyUI);
            }
            enemyUiImage.Clear();
        }
    }
    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, radarRadios);
    }
    void RadarRotator()
    {
        // The rotator is shown only in third person but keeps turning in both views.
        if (!playerui.isFirstPerson) { rotationPlace.gameObject.SetActive(true); }
        else { rotationPlace.gameObject.SetActive(false); }
        rotationPlace.Rotate(0f, Time.deltaTime * radarRotationSpeed, 0f);
    }
    void RadarSweep()
    {
        if (!radarAnimation)
        {
            radarRotationSpeed = 180f;
            radarSweepUi.SetActive(false);
        }
        if (radarAnimation)
        {
            radarSweepUi.SetActive(true);
            // The sweep turns toward lower z angles at the same degrees per second as the rotator.
            radarSweepUi.transform.eulerAngles -= new Vector3(0, 0, radarRotationSpeed * Time.deltaTime);
        }
    }
}
