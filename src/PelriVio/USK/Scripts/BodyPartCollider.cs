using UnityEngine;

namespace PelriVio.USK.Scripts
{
    /// <summary>
    /// A hittable part of a body: hits on it damage hp, scaled by damageMultiplayer.
    /// </summary>
    public class BodyPartCollider : MonoBehaviour
    {
        public TestHealth hp;
        public float damageMultiplayer = 1;
    }
}
