/*
 * Holds a per-object temperature value, defaulting to 0.08, plus a cached material tag and colour
 * hidden from the Inspector. No member of this class reads them.
 */
using UnityEngine;
using UnityEngine.UI;


public class TemperatureController : MonoBehaviour
{
    [Tooltip("Temperature of this object relative to environment.\n" +
    "Because of edge darkening, 0 actually looks slightly cooler than the environment.\n" +
    "Also note that objects with this script use a different thermal vision replacement shader.")]
    public float temperature = 0.08f;

    [HideInInspector]
    public string cachedMaterialTag;
    [HideInInspector]
    public Color cachedColor;
}
