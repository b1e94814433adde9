namespace Assets.GetOverIt.Framework.Systems
{
    /// <summary>
    /// Marker for components kept in a MonoComponentCollection.
    /// </summary>
    public interface IMonoComponent
    {
    }
}
