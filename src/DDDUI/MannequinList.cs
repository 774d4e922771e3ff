/*
 * Tracks which mannequin each character pointer is on and keeps a mannequin animated and lit while
 * at least one pointer points at it. All mannequins start frozen and dark. An index selects both
 * the mannequin and the light at the same position in their arrays.
 */
using System.Collections.Generic;
using System.Linq;
using DDDControl;
using UnityEngine;

namespace DDDUI
{
    public class MannequinList : MonoBehaviour
    {
        public Mannequin[] mannequins;
        public Light[] lights;

        public Dictionary<CharacterPointer, int> pointers = new Dictionary<CharacterPointer, int>();

        void Start()
        {
            mannequins = GetComponentsInChildren<Mannequin>();
            lights = GetComponentsInChildren<Light>();
            foreach (var mannequin in mannequins) mannequin.StopAnimation();
            foreach (var light in lights) light.enabled = false;
        }

        public void RemovePointer(CharacterPointer pointer)
        {
            int index = pointer.currentPointed;
            pointers.Remove(pointer);
            // The mannequin is turned off only when no remaining pointer shares its index.
            if (pointers.All(pair => pair.Value != index))
            {
                SetMannequin(index, false);
            }
        }

        public void SetMannequinActive(int index, CharacterPointer pointer)
        {
            // For example, with A and B both on 2, when A moves to 3, mannequin 3 turns on, A is
            // remapped, and 2 stays on because B still points at it. Moving to the same index
            // keeps it on.
            if (pointers.All(pair => pair.Value != index))
            {
                SetMannequin(index, true);
            }
            if (pointers.ContainsKey(pointer))
            {
                int prevIndex = pointers[pointer];
                pointers[pointer] = index;
                if (pointers.All(pair => pair.Value != prevIndex))
                {
                    SetMannequin(prevIndex, false);
                }
            }
            else
            {
                pointers.Add(pointer, index);
            }
        }

        void SetMannequin(int index, bool value)
        {
            if (value) mannequins[index].StartAnimation();
            else mannequins[index].StopAnimation();

            lights[index].enabled = value;
        }
    }
}
