// Stand-in for the thermal vision store asset's camera script: TV on greys every TemperatureController's
// material by its temperature (caching the original colour), TV off restores it.
using UnityEngine;

public class ThermalCameraScript : MonoBehaviour
{
    bool tv;

    public bool TV
    {
        get => tv;
        set
        {
            if (value == tv) return;
            tv = value;
            foreach (var mb in StandIn.Engine.Components<MonoBehaviour>())
            {
                var type = mb.GetType();
                var r = mb.GetComponent<Renderer>();
                if (type.Name != "TemperatureController" || r == null) continue;
                var mat = r.material;
                if (value)
                {
                    type.GetField("cachedMaterialTag").SetValue(mb, mat.name);
                    type.GetField("cachedColor").SetValue(mb, mat.color);
                    float t = Mathf.Clamp(0.5f + (float)type.GetField("temperature").GetValue(mb), 0f, 1f);
                    mat.color = new Color(t, t, t);
                }
                else mat.color = (Color)type.GetField("cachedColor").GetValue(mb);
            }
        }
    }
}
