using System;
using System.Collections.Generic;

namespace DraneTro.Async
{
    /// <summary>
    /// Ties atoms to a lifetime: Dispose deactivates every atom added with +=. A disposed binding
    /// still takes atoms, which the next Dispose deactivates.
    /// </summary>
    public class Binding : IDisposable
    {
        #region Fields

        private readonly List<Atom> m_atoms = new List<Atom>();

        #endregion

        #region Calls

        /// <summary>
        /// Adds the atom to this binding and returns the same binding.
        /// </summary>
        public static Binding operator +(Binding binding, Atom atom)
        {
            binding.m_atoms.Add(atom);
            return binding;
        }

        public void Dispose()
        {
            var atoms = m_atoms.ToArray();
            m_atoms.Clear();
            foreach (var atom in atoms)
            {
                atom.Deactivate();
            }
        }

        #endregion
    }
}
