using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Michsky.UI.Zone
{
    // Refreshes the layout by toggling the object after a short delay
    public class LayoutGroupPositionFix : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
            StartCoroutine(ExecuteAfterTime(0.01f));
        }

        IEnumerator ExecuteAfterTime(float time)
        {
            yield return new WaitForSeconds(time);
            // Turning the object off and on after 0.01 s rebuilds its layout. Only this script is
            // then destroyed; the GameObject stays.
            gameObject.SetActive(false);
            gameObject.SetActive(true);
            StopCoroutine(ExecuteAfterTime(0.01f));
            Destroy(this);
        }
    }
}
