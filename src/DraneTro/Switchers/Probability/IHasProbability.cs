namespace DraneTro.Switchers.Probability
{
    public interface IHasProbability
    {
        /// <summary>
        /// Relative weight; need not sum to 1 over the items. Zero or less is never picked.
        /// </summary>
        float probability { get; }
    }
}
