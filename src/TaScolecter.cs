/*
 * On Awake, fills public lists with the transforms of objects tagged "spawon" and "target".
 * targetUI is not filled here. CheckIfSpawnFrontPlayer compares how far a target and a player lie
 * along a spawn point's forward axis.
 */
using UnityEngine;
using System.Collections.Generic;

public class TaScolecter : MonoBehaviour
{
    public List<Transform> spawonpoints =new List<Transform>();
    public List<Transform> targets = new List<Transform>();
    public List<GameObject> targetUI = new List<GameObject>();
    
    private void Awake()
    {
        
        Debug.Log("start");
        
        
        GameObject[] spawonObjects;
        // List order follows whatever order FindGameObjectsWithTag returns.
        spawonObjects = GameObject.FindGameObjectsWithTag("spawon");

        foreach (var o in spawonObjects)
        {
            spawonpoints.Add(o.transform);
        }

        GameObject[] targetObjects;
        targetObjects = GameObject.FindGameObjectsWithTag("target");

        foreach (var o in targetObjects)
        {
            targets.Add(o.transform);
        }
    }


    /// <summary>
    /// Returns false when the target's projection is less than the player's. An empty spawonpoints
    /// list also returns false.
    /// </summary>
    public bool CheckIfSpawnFrontPlayer(Transform player, Transform target)
    {
        foreach (var trf in spawonpoints)
        {
            Vector3 boxPosition = trf.position;
            Vector3 axis =  trf.forward;
            Vector3 targetDirection = target.position - boxPosition; // направление к цели
            Vector3 playerDirection = player.position - boxPosition; // направление к игроку

            // Dot products give signed distances along the forward axis. With the spawn at the
            // origin facing +z, a target at z=1 and a player at z=3 give 1 < 3, so the method
            // returns false.
            float distToTarget = Vector3.Dot(axis, targetDirection);
            float distToPlayer = Vector3.Dot(axis, playerDirection);

            if (distToTarget < distToPlayer)
            {
                // цель находится перед вами, а игрок - за вами
                Debug.Log("Player behind target"+ trf);
                return false;
            }

            // This return is inside the loop, so only the first spawn point decides the result.
            return true;
        }

        return false;
    }
}
