using UnityEngine;
using UnityEngine.UI;

namespace PelriVio.USK.Scripts
{
    /// <summary>
    /// The player's HUD: ammo as "clip / reserve" and the wave number.
    /// </summary>
    public class TestUIManager : MonoBehaviour
    {
        public Text ammoText;
        public Text waveText;

        public void UpdateAmmo(int clip, int reserve)
        {
            ammoText.text = clip + " / " + reserve;
        }

        public void UpdateWave(int wave)
        {
            waveText.text = "Wave " + wave;
        }
    }
}
