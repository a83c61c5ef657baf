/*
 * Each CorrentWepon call flips a static flag shared by every instance. The flag starts true, and
 * the call logs which branch ran.
 */
using UnityEngine;

public class UiScripte : MonoBehaviour
{
    public static bool weponSwitsh = true;
    public void CorrentWepon()
    {
        if (weponSwitsh)
        {
            Debug.Log("clc");
            weponSwitsh = false;
        }else
        {
            Debug.Log("clc2");
            weponSwitsh = true;
        }
    }
}
