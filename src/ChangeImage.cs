/*
 * Switches between two images every 20 frames, so each stays visible for 20 frames. For example,
 * frames 20, 60 and 100 show image1, while frames 40 and 80 show image2.
 */
using UnityEngine;

public class ChangeImage : MonoBehaviour
{
    public Transform image1;

    public Transform image2;

    void Update()
    {
        // Frames that are multiples of 40 are also multiples of 20, so they are left out here and
        // go to ShowTwo alone.
        if (Time.frameCount % 20 == 0 && Time.frameCount % 40 != 0)
        {
            ShowOne();
        }

        if (Time.frameCount % 40 == 0)
        {
            ShowTwo();
        }
    }

    /// <summary>
    /// Turns on one image and turns off the other, so only one of the two is ever active.
    /// </summary>
    void ShowOne()
    {
        image1.gameObject.SetActive(true);
        image2.gameObject.SetActive(false);
    }


    void ShowTwo()
    {
        image2.gameObject.SetActive(true);
        image1.gameObject.SetActive(false);
    }

}
