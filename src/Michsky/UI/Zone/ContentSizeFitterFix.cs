/*
 * Waits 0.01 seconds after Start, then toggles this object's ContentSizeFitter off and on to make
 * it recalculate the size, and runs once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Michsky.UI.Zone
{
    // Refreshes the ContentSizeFitter after a short delay
    public class ContentSizeFitterFix : MonoBehaviour
    {
        ContentSizeFitter ctf;

        void Start()
        {
            ctf = gameObject.GetComponent<ContentSizeFitter>();
            StartCoroutine(ExecuteAfterTime(0.01f));
        }

        IEnumerator ExecuteAfterTime(float time)
        {
            yield return new WaitForSeconds(time);
            ctf.enabled = false;
            ctf.enabled = true;
            StopCoroutine(ExecuteAfterTime(0.01f));
            // This removes only this component; the game object and its ContentSizeFitter stay.
            Destroy(this);
        }
    }
}
