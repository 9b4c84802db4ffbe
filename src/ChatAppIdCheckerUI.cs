/*
 * Runs every frame, also in the editor, and shows a red warning in Description while the chat
 * AppId in PhotonServerSettings is null or empty. Otherwise it clears the text.
 */
using UnityEngine;
using UnityEngine.UI;



/// <summary>
/// Utility to warn users about missing Chat AppId for this demo.
/// </summary>
[ExecuteInEditMode]
public class ChatAppIdCheckerUI : MonoBehaviour
{
    public Text Description;

    public void Update()
    {
        if (string.IsNullOrEmpty(Photon.Pun.PhotonNetwork.PhotonServerSettings.AppSettings.AppIdChat))
        {
            // With no Description assigned, nothing is shown.
            if (this.Description != null)
            {
                this.Description.text = "<Color=Red>WARNING:</Color>\nPlease setup a Chat AppId in the PhotonServerSettings file.";
            }
        }
        else
        {
            if (this.Description != null)
            {
                this.Description.text = string.Empty;
            }
        }
    }
}
