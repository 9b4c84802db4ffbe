// Stand-ins for the other outside code the scripts use: Edy's Vehicle Physics (EVP.VehicleController),
// Aura 2's camera (Aura2API.AuraCamera), the Zone UI kit's field (Michsky.UI.Zone.CustomInputField)
// and the Photon Chat demo's panel (ChatGui). Each holds only what the scripts read or call.
using UnityEngine;

namespace EVP
{
    public class VehicleController : MonoBehaviour
    {
        public float maxSteerAngle;
        public float steerInput;
    }
}

namespace Aura2API
{
    public class AuraCamera : Behaviour
    {
    }
}

namespace Michsky.UI.Zone
{
    public class CustomInputField : MonoBehaviour
    {
        public TMPro.TMP_InputField inputText;
    }
}

public class ChatGui : MonoBehaviour
{
    /// <summary>
    /// The channel the panel shows last.
    /// </summary>
    public string shownChannel;

    public void ShowChannel(string channelName)
    {
        shownChannel = channelName;
    }
}
