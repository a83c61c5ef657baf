// Stand-in for the Post Processing Stack v2 package (UnityEngine.Rendering.PostProcessing):
// a volume holds a profile of effect settings that can be switched on and off; nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessEffectSettings { public bool active = true; }
    public class AmbientOcclusion : PostProcessEffectSettings { }
    public class ColorGrading : PostProcessEffectSettings { }
    public class Bloom : PostProcessEffectSettings { }
    public class Vignette : PostProcessEffectSettings { }

    public class PostProcessProfile : Object
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();
        public T AddSettings<T>() where T : PostProcessEffectSettings, new() { var s = new T(); settings.Add(s); return s; }

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            foreach (var s in settings) if (s is T t) { outSetting = t; return true; }
            outSetting = null;
            return false;
        }
    }

    public class PostProcessVolume : Behaviour
    {
        public PostProcessProfile profile;
        public bool isGlobal = true;
    }
}
