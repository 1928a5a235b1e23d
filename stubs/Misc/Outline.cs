// Stand-in for the cakeslice outline effect (cakeslice.Outline): keeps its colour index; enabling shows the outline.
using UnityEngine;

namespace cakeslice
{
    public class Outline : MonoBehaviour
    {
        public int color;
    }
}
