using UnityEngine;



/// <summary>
/// Grows a set of objects from zero to full scale, then disables itself.
/// </summary>
public class CarScaler : MonoBehaviour
{
    private GameObject[] objectList;
    private float scaleFactor = 0;


    public void scaleObjects(GameObject[] inObjects)
    {
        objectList = inObjects;
        // Enabling the component restarts growth from zero scale.
        enabled = true;
        scaleFactor = 0;
    }

    void Update()
    {
        if (scaleFactor < 1f)
        {
            // Closes four times the remaining gap per second of frame time; it snaps to 1 past 0.99
            // so the loop ends.
            scaleFactor += ((1f - scaleFactor) * Time.deltaTime) * 4f;
            if (scaleFactor > 0.99f)
            {
                scaleFactor = 1;
            }
            foreach (GameObject obj in objectList)
            {
                obj.transform.localScale = Vector3.one * scaleFactor;
            }
            if (scaleFactor >= 1f)
            {
                enabled = false;
            }
        }

    }
}
