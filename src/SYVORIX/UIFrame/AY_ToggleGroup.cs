/*
 * Keeps one child toggle on and reports its index through onValueChanged. The toggles are
 * collected on first use, from Start or SelectedIndex. Each toggle gets a listener that, when it
 * turns on, records its index, turns the others off and raises the event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// Keeps one of the toggles under it on (tabs, answer choices) and reports the index of the
    /// one turned on. An index outside the toggles turns them all off.
    /// </summary>
    public class AY_ToggleGroup : MonoBehaviour
    {
        [Serializable]
        public class SelectEvent : UnityEvent<int> { }

        public SelectEvent onValueChanged = new SelectEvent();

        private List<Toggle> m_Toggles;
        /// <summary>
        /// -1 means none; InitToggles takes the first toggle found on unless an index is already
        /// set.
        /// </summary>
        private int m_SelectedIndex = -1;

        public int SelectedIndex
        {
            get
            {
                InitToggles();
                return m_SelectedIndex;
            }
            set
            {
                InitToggles();
                // An out-of-range value is kept: with three toggles, 5 turns all off and reads
                // back 5.
                m_SelectedIndex = value;
                for (int i = 0; i < m_Toggles.Count; i++)
                {
                    // Turning a toggle on here fires its listener, so onValueChanged is raised
                    // only if it was off.
                    m_Toggles[i].isOn = i == value;
                }
            }
        }

        void Start()
        {
            InitToggles();
        }

        private void InitToggles()
        {
            if (m_Toggles != null)
            {
                return;
            }
            // Inactive toggles are included; their hierarchy order gives the indices.
            m_Toggles = new List<Toggle>(GetComponentsInChildren<Toggle>(true));
            for (int i = 0; i < m_Toggles.Count; i++)
            {
                // Copied so each listener captures its own index, not the loop variable.
                int index = i;
                if (m_Toggles[i].isOn && m_SelectedIndex < 0)
                {
                    m_SelectedIndex = i;
                }
                m_Toggles[i].onValueChanged.AddListener((bool isOn) => OnToggleChanged(index, isOn));
            }
        }

        private void OnToggleChanged(int index, bool isOn)
        {
            if (!isOn)
            {
                return;
            }
            m_SelectedIndex = index;
            for (int i = 0; i < m_Toggles.Count; i++)
            {
                if (i != index)
                {
                    // Each toggle turned off fires its listener with false, which returns at once.
                    m_Toggles[i].isOn = false;
                }
            }
            onValueChanged.Invoke(index);
        }
    }
}
