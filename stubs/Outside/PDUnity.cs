// Stand-in for the particle-designer renderer component: it only holds whether it runs.
using UnityEngine;

namespace SeventyOneSquared
{
    public class PDUnity : MonoBehaviour
    {
        public bool Running;
    }
}
