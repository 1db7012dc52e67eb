/*
 * Scales the object and, when a light is set, its intensity by one factor; a zero BaseScale is
 * logged and replaced by the starting local scale.
 */
using UnityEngine;

public class VolLight : MonoBehaviour
{
    public Vector3 BaseScale;
    public Light mLight;
    public float LightBasePow;

    void Awake()
    {

        if (BaseScale == Vector3.zero)
        {
            Debug.LogError(name + " BaseScale Err!!");
            BaseScale = transform.localScale;
        }
    }

    public void SetLightPow(float pow)
    {
        transform.localScale = BaseScale * pow;
        if (mLight != null)
        {
            mLight.intensity = LightBasePow * pow;
        }
    }
}
