/*
 * Launches targeted missiles from a list of launch spots, limited by a shared static count and a
 * cooldown. Each FireMissile call that passes the cooldown takes a missile and a launch effect
 * from the player's pool and sets the missile's target. It then either consumes the launch spot or
 * moves on to the next one, and activates the missile last.
 */
using System.Collections.Generic;
using UnityEngine;

public class MisselLauncher : MonoBehaviour
{
    Player player;
    public Missle missile;
    private PlayerAudio playerAudio;

    private Playerui playerui;

    public Transform launchSpotPes;
    [SerializeField]
    private List<Transform> launchSpot =new List<Transform>();


    [SerializeField]
    private bool coldLaunch;
    [SerializeField]
    private float nextLaunch;
    private int launchCunt;

    [SerializeField]
    private float fireRate;

    [SerializeField]
    private bool canDestroyLoanchPoint;

    public static int numberOfMissles;
    // Start is called before the first frame update
    void Start()
    {
        playerAudio = GetComponent<PlayerAudio>();
        playerui = GetComponent<Playerui>();
        player = GetComponent<Player>();
        //this makes a fixed number of missles for each launch point
        numberOfMissles = launchSpot.Count;
    }

    //fucntion responsible for firing missile, cold launching, keping track on the number of missles, applaying trms for the missile
    public void FireMissile(Transform _target)
    {
        if (Time.time >= nextLaunch)
        {
            if (numberOfMissles <= 0)
            {
                return;
            }
            numberOfMissles--;

            launchSpotPes = launchSpot[launchCunt];
            // Cooldown: firing at time 10 with fireRate 2 blocks further launches until 12.
            nextLaunch = Time.time + fireRate;

            Missle launchedMissile = player.pooling.GetMissileFromPool(launchSpotPes);
            launchedMissile.pooling = player.pooling;

            player.pooling.GetMisslieLaunchEffectFromPool(launchSpotPes, playerui.isThirmal);

            launchedMissile.target = _target;
            if (canDestroyLoanchPoint)
            {
                
                launchSpotPes.gameObject.SetActive(false);
                // Removing the used spot shifts the list down, so launchCunt already points at the
                // next spot and is not advanced.
                launchSpot.RemoveAt(launchCunt);
            }
            else
            {
                launchCunt++;
            }
            playerAudio.PlayRocketSound(coldLaunch, launchedMissile.coldLaunchTimer);

            if (coldLaunch)
            {
                launchedMissile.coldLaunch = true;
            }

            // Activated only after target and cold launch are set.
            launchedMissile.gameObject.SetActive(true);
        }
    }
}
