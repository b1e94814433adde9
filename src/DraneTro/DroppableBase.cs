namespace DraneTro
{
    /// <summary>
    /// Something with a one-time end: Drop calls OnDrop the first time only.
    /// </summary>
    public class DroppableBase
    {
        #region Fields

        private bool m_dropped;

        #endregion

        #region Calls

        public bool isDropped
        {
            get { return m_dropped; }
        }

        public void Drop()
        {
            if (m_dropped)
            {
                return;
            }
            m_dropped = true;
            OnDrop();
        }

        protected virtual void OnDrop()
        {
        }

        #endregion
    }
}
