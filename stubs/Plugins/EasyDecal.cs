// Stand-in for Sycoforge's Easy Decal: a decal with an age that Reset starts over.
using UnityEngine;

namespace ch.sycoforge.Decal
{
    public class EasyDecal : MonoBehaviour
    {
        /// <summary>Seconds since the decal was placed or last reset.</summary>
        public float Age { get; private set; }

        public void Reset() => Age = 0f;

        void Update() => Age += Time.deltaTime;
    }
}
