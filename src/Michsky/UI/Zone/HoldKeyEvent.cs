/*
 * Each frame, invokes holdAction while the hotkey is down and releaseAction while it is up, so
 * both events repeat every frame rather than firing once per press or release.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Michsky.UI.Zone
{
    public class HoldKeyEvent : MonoBehaviour
    {
        [Header("KEY")]
        [SerializeField]
        public KeyCode hotkey;

        [Header("KEY ACTION")]
        [SerializeField]
        public UnityEvent holdAction;
        [SerializeField]
        public UnityEvent releaseAction;

        /// <summary>
        /// Both flags are set from the key state at the start of each Update, so they carry nothing
        /// between frames.
        /// </summary>
        bool isOn = false;
        bool isHolding = false;

        void Update()
        {
            // Event caller
            if (Input.GetKey(hotkey)) { isHolding = true; isOn = false; }
            else { isHolding = false; isOn = true; }

            // Invoke
            if (isOn == true && isHolding == false)
            {
                releaseAction.Invoke();
                isHolding = false;
                isOn = false;
            }

            else if (isOn == false && isHolding == true)
            {
                holdAction.Invoke();
                isHolding = true;
            }

            else
                return;
        }
    }
}
