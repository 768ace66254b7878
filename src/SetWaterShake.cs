/*
 * Builds a material from the assigned shader in Awake, copies the four public wave settings into
 * it, and puts it on this object's Image; OnDestroy destroys that material.
 */
using UnityEngine;

public class SetWaterShake : MonoBehaviour
{
    public Shader shader;
    private Material mat;
    private UnityEngine.UI.Image image;
    public float magnitude = 1;
    public float frequency = 1;
    public float inverseWaveLen = 10;
    public float speed = 0.5f;

    void Awake()
    {
        image = transform.GetComponent<UnityEngine.UI.Image>();
        if (image)
        {
            mat = new Material(shader);
            // The settings are copied only once here, so later changes to the public fields do not
            // reach the material.
            mat.SetFloat("_Magnitude", magnitude);
            mat.SetFloat("_Frequency", frequency);
            mat.SetFloat("_InvWaveLength", inverseWaveLen);
            mat.SetFloat("_Speed", speed);
            image.material = mat;
        }
    }

    void OnDestroy()
    {
        Destroy(mat);
    }
}
