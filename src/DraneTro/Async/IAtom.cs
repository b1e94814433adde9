namespace DraneTro.Async
{
    /// <summary>
    /// A value that can be observed: reading it inside a computed atom or a reaction makes that atom
    /// depend on it.
    /// </summary>
    public interface IAtom<out T>
    {
        T value { get; }
    }
}
