/*
 * Alternates two UI objects every switchInterval seconds, starting with the first one shown;
 * nothing runs unless both are assigned.
 */
using UnityEngine;
using System.Collections;

public class ImageSwitcherUI : MonoBehaviour
{
    public GameObject image1;
    public GameObject image2;
    public float switchInterval = 1f;

    private void Start()
    {
        if (image1 != null && image2 != null)
        {
            image1.SetActive(true);
            image2.SetActive(false);
            StartCoroutine(SwitchLoop());
        }
    }

    private IEnumerator SwitchLoop()
    {
        while (true)
        {
            yield return new WaitForSeconds(switchInterval);
            // Setting both from image1's state keeps them opposite after each switch.
            bool current = image1.activeSelf;
            image1.SetActive(!current);
            image2.SetActive(current);
        }
    }
}
