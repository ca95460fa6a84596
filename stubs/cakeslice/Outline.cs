// Stand-in for the Outline effect's Outline component: keeps its colour index and enabled state, draws nothing.
using UnityEngine;

namespace cakeslice
{
    public class Outline : MonoBehaviour
    {
        public int color;
    }
}
