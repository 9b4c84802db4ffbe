using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


using Photon.Chat; // a new namespace for Photon Chat (in this demo our GUI is based on it)


/// <summary>
/// Simple channel selector component. Allows selecting a channel from the Editor (drag &amp; drop) or component code (fill in the channel yourself OR call SetChannel() method).
/// </summary>
public class ChannelSelector : MonoBehaviour, IPointerClickHandler
{
    public string Channel;

    public void SetChannel(string channel)
    {
        this.Channel = channel;

        // Needs a child Text, or this throws; the label shows the channel name.
        Text t = this.GetComponentInChildren<Text>();
        t.text = this.Channel;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Looks up a ChatGui on every click; with none in the scene this throws.
        ChatGui chatNewComponent = FindObjectOfType<ChatGui>();
        chatNewComponent.ShowChannel(this.Channel);
    }
}
