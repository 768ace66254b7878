/*
 * Drives a timed rim-light sweep on a UI Image. A material made from the assigned shader gets the
 * chosen color once. A coroutine that runs while the object is enabled then writes a falling 0 to
 * 1 value into the shader's _angle every frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ControlAngleRimlight : MonoBehaviour
{
    public Shader shader;
    private Material mat;
    public Color color = Color.yellow;
    public float Rate = 5f;
    private float NextTime;
    private float angle;
    private Image image;


    void Awake()
    {
        image = transform.GetComponent<Image>();
        if(image)
        {
            mat = new Material(shader);
            mat.SetColor("_RimLightColor", color);

        }
        

    }

    void OnDisable()
    {
        if (image)
        {
            image.material = null;
        }

        StopCoroutine("SetAngle");

    }

    void OnDestroy()
    {
        Destroy(mat);
    }

    void OnEnable()
    {

        // The coroutine is started by name so that the string-based StopCoroutine in OnDisable can
        // find and stop it.
        StartCoroutine("SetAngle");
    }

    IEnumerator SetAngle()
    {
        if (image)
        {
            image.material = mat;
        }
        
        while (true)
        {

            if (NextTime <= Time.time)
            {
                NextTime = Time.time + Rate;
                angle = 0;
            }
            else
            {
                // This is the remaining fraction of the period. With Rate 5 and NextTime 10, at
                // time 7.5 the angle is 0.5, and it falls toward 0 until the next reset.
                angle = (NextTime - Time.time) / Rate;
            }

            mat.SetFloat("_angle", angle);

            yield return 0;
        }
    }
}
