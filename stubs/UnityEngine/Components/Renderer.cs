// Stand-in for UnityEngine.Renderer / LineRenderer (Unity engine): hold the enabled flag, materials and line points; nothing is drawn.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        [SerializeField]
        private Material[] m_Materials = new Material[0];

        /// <summary>
        /// Read-only here; Unity's Renderer.enabled can also be set.
        /// </summary>
        public bool enabled
        {
            get { return m_Enabled; }
        }

        public Material[] materials
        {
            get { return m_Materials; }
        }
    }

    public sealed class LineRenderer : Renderer
    {
        [SerializeField]
        private Vector3[] m_Positions = new Vector3[0];

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
        }

        public void SetPosition(int index, Vector3 position)
        {
            m_Positions[index] = position;
        }
    }
}
