namespace DraneTro.Tweening
{
    /// <summary>
    /// Maps the linear progress t (0..1) of a tween to the eased progress.
    /// </summary>
    public delegate float Easing(float t);
}
