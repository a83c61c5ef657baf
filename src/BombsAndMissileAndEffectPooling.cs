/*
 * Keeps reusable instances of five prefabs in lists keyed by prefab: bomb, bomb explosion,
 * missile, missile explosion and missile launch effect. Awake fills each list with inactive
 * copies. Each Get method hands back the first copy whose activeSelf is false, moved to the
 * requested pose. Being inactive is the only sign that a copy is free, so users give one back by
 * deactivating it. The bomb getters return null when every copy is busy, while the three missile
 * getters instantiate and append a new copy instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class BombsAndMissileAndEffectPooling : MonoBehaviour
{

    public GameObject bombPrefap;
    public GameObject bombExplosionEffectPrefap;
    private GameObject missilePrefap;
    public GameObject missileExplosionPrefap;
    public GameObject missleLouanchEffect;
    

    [HideInInspector] public int maxNimberOfEnemys;

    /// <summary>
    /// Keys are the prefab assets and values are the spawned copies. The five prefab fields must be
    /// distinct and non-null, because Dictionary.Add in Awake throws on a null or repeated key.
    /// </summary>
    public Dictionary<GameObject, List<GameObject>> bombsAndMissilesAndEffects = new Dictionary<GameObject, List<GameObject>>();

    private void Awake()
    {


        // Requires a MisselLauncher in the scene when Awake runs, since the missile prefab is read
        // from its missile field.
        missilePrefap = FindObjectOfType<MisselLauncher>().missile.gameObject;
        bombsAndMissilesAndEffects.Add(bombPrefap, new List<GameObject>());
        bombsAndMissilesAndEffects.Add(bombExplosionEffectPrefap, new List<GameObject>());
        bombsAndMissilesAndEffects.Add(missilePrefap, new List<GameObject>());
        bombsAndMissilesAndEffects.Add(missileExplosionPrefap, new List<GameObject>());
        bombsAndMissilesAndEffects.Add(missleLouanchEffect, new List<GameObject>());

        // Capacity is used as the pool size, and the loop below reads it back. Bomb and
        // bomb-explosion lists follow NewSpawner.noumberOfBombsForLevel, and the three missile
        // lists use the fixed 4. A negative level count makes the Capacity setter throw. Example:
        // 6 bombs per level gives 6 + 6 + 4 + 4 + 4 = 24 instances.
        bombsAndMissilesAndEffects[bombPrefap].Capacity = NewSpawner.noumberOfBombsForLevel;
        bombsAndMissilesAndEffects[bombExplosionEffectPrefap].Capacity = bombsAndMissilesAndEffects[bombPrefap].Capacity;
        bombsAndMissilesAndEffects[missilePrefap].Capacity = 4;
        bombsAndMissilesAndEffects[missileExplosionPrefap].Capacity = bombsAndMissilesAndEffects[missilePrefap].Capacity;
        bombsAndMissilesAndEffects[missleLouanchEffect].Capacity = bombsAndMissilesAndEffects[missilePrefap].Capacity;


        
        
        // Only the inner list changes inside this foreach, not the dictionary itself, so
        // enumerating the dictionary stays valid.
        foreach (KeyValuePair<GameObject, List<GameObject>> kvp in bombsAndMissilesAndEffects)
        {
            for(int i = 0; i < kvp.Value.Capacity; i++)
            {
                GameObject go = Instantiate(kvp.Key);
                go.SetActive(false);
                bombsAndMissilesAndEffects[kvp.Key].Add(go);
            }
        }

    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Returns the first inactive bomb, placed at spawnPos, or null when all are in use. The bomb
    /// stays inactive: the caller fills in its fields and calls SetActive(true). Until then, a
    /// second call returns the same bomb.
    /// </summary>
    public Bomb GetBombFromPool(Transform spawnPos)
    {
        if (bombsAndMissilesAndEffects.ContainsKey(bombPrefap) && bombsAndMissilesAndEffects[bombPrefap].Count > 0)
        {
            for (int i = 0; i < bombsAndMissilesAndEffects[bombPrefap].Count; i++)
            {
                if (!bombsAndMissilesAndEffects[bombPrefap][i].activeSelf)
                {
                    Bomb bom = bombsAndMissilesAndEffects[bombPrefap][i].GetComponent<Bomb>();

                    bom.transform.position = spawnPos.position;
                    bom.transform.rotation = spawnPos.rotation;

                    return bom;
                }
            }
        }

        return null;
        
    }

    /// <summary>
    /// Uses the same first-free search, but this getter also configures and activates the effect.
    /// </summary>
    public GameObject GetBombExplosionFromPool(Vector3 spawnPos, Quaternion spwnRot, bool bigExpolosion, bool airExpolsion)
    {
        if (bombsAndMissilesAndEffects.ContainsKey(bombExplosionEffectPrefap) && bombsAndMissilesAndEffects[bombExplosionEffectPrefap].Count > 0)
        {
            for (int i = 0; i < bombsAndMissilesAndEffects[bombExplosionEffectPrefap].Count; i++)
            {
                if (!bombsAndMissilesAndEffects[bombExplosionEffectPrefap][i].activeSelf)
                {
                    GameObject bombExpl = bombsAndMissilesAndEffects[bombExplosionEffectPrefap][i];

                    bombExpl.transform.position = spawnPos;
                    bombExpl.transform.rotation = spwnRot;

                    // Child 3 is hidden for air bursts and shown otherwise, so the prefab needs at
                    // least four children.
                    if(airExpolsion)
                    {
                        bombExpl.transform.GetChild(3).gameObject.SetActive(false);
                    }
                    else
                    {
                        bombExpl.transform.GetChild(3).gameObject.SetActive(true);
                    }

                    // Scale is 8 on each axis for big explosions and 4 otherwise. It is set on
                    // every reuse, so an earlier big burst never carries over.
                    if (bigExpolosion)
                    {
                        bombExpl.transform.localScale = new Vector3(8f, 8f, 8f);
                    }
                    else
                    {
                        bombExpl.transform.localScale = new Vector3(4, 4, 4);
                    }

                    bombExpl.SetActive(true);

                    return bombExpl;
                }
            }
        }

        return null;
       
    }

    /// <summary>
    /// Returns a free pooled missile at spawnPos without activating it. When none is free, a new
    /// copy is instantiated there and added, so the pool grows instead of returning null.
    /// </summary>
    public Missle  GetMissileFromPool(Transform spawnPos)
    {
        if (bombsAndMissilesAndEffects.ContainsKey(missilePrefap) )
        {
            for (int i = 0; i < bombsAndMissilesAndEffects[missilePrefap].Count; i++)
            {
                if (!bombsAndMissilesAndEffects[missilePrefap][i].activeSelf)
                {
                    Missle mis = bombsAndMissilesAndEffects[missilePrefap][i].GetComponent<Missle>();

                    mis.transform.position = spawnPos.position;
                    mis.transform.rotation = spawnPos.rotation;

                    return mis;
                }
            }
        }else
        {
            bombsAndMissilesAndEffects[missilePrefap] = new List<GameObject>();
        }

        // A new copy keeps the prefab's own active state and joins the pool.
        GameObject go =  Instantiate(missilePrefap, spawnPos.position, spawnPos.rotation);
        bombsAndMissilesAndEffects[missilePrefap].Add(go);
        return go.GetComponent<Missle>();
    }

    /// <summary>
    /// Activates the explosion in both the reuse path and the grow path.
    /// </summary>
    public GameObject GetMissileExplosionFromPool(Transform spawnPos)
    {
        if (bombsAndMissilesAndEffects.ContainsKey(missileExplosionPrefap))
        {
            for (int i = 0; i < bombsAndMissilesAndEffects[missileExplosionPrefap].Count; i++)
            {
                if (!bombsAndMissilesAndEffects[missileExplosionPrefap][i].activeSelf)
                {
                    GameObject mis = bombsAndMissilesAndEffects[missileExplosionPrefap][i];

                    mis.transform.position = spawnPos.position;
                    mis.transform.rotation = spawnPos.rotation;

                    mis.SetActive(true);

                    return mis;
                }
            }
        }
        else
        {
            bombsAndMissilesAndEffects[missileExplosionPrefap] = new List<GameObject>();
        }

        GameObject go = Instantiate(missileExplosionPrefap, spawnPos.position, spawnPos.rotation);
        bombsAndMissilesAndEffects[missileExplosionPrefap].Add(go);

        go.SetActive(true);

        return go;
    }


    /// <summary>
    /// isThirmal turns off the lights module of the particle system on child 2. For example,
    /// isThirmal true leaves lights.enabled false, in both the reuse path and the grow path.
    /// </summary>
    public GameObject GetMisslieLaunchEffectFromPool(Transform spawnPos, bool isThirmal)
    {
        if (bombsAndMissilesAndEffects.ContainsKey(missleLouanchEffect))
        {
            for (int i = 0; i < bombsAndMissilesAndEffects[missleLouanchEffect].Count; i++)
            {
                if (!bombsAndMissilesAndEffects[missleLouanchEffect][i].activeSelf)
                {
                    GameObject mis = bombsAndMissilesAndEffects[missleLouanchEffect][i];

                    mis.transform.position = spawnPos.position;
                    mis.transform.rotation = spawnPos.rotation;

                    // LightsModule is a struct, but Unity's module structs write through to the
                    // particle system, so changing this local copy takes effect.
                    ParticleSystem.LightsModule light = mis.transform.GetChild(2).GetComponent<ParticleSystem>().lights;

                    light.enabled = !isThirmal;

                    mis.SetActive(true);

                    return mis;
                }
            }
        }
        else
        {
            bombsAndMissilesAndEffects[missleLouanchEffect] = new List<GameObject>();
        }

        GameObject go = Instantiate(missleLouanchEffect, spawnPos.position, spawnPos.rotation);
        bombsAndMissilesAndEffects[missleLouanchEffect].Add(go);

        ParticleSystem.LightsModule lig = go.transform.GetChild(2).GetComponent<ParticleSystem>().lights;

        lig.enabled= !isThirmal;

        go.SetActive(true);

        return go;
    }
}
