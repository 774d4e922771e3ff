/*
 * Holds an array of light GameObjects set in the inspector and runs no logic of its own.
 */
using UnityEngine;

namespace DDDUI
{
    public class TorchLighter : MonoBehaviour
    {
        public GameObject[] lights;

        void Start()
        {
            
        }

        void Update()
        {
            
        }
    }
}
