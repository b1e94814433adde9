namespace DraneTro.Tweening
{
    public enum TweenStartMode
    {
        /// <summary>Cancels the tween running on the object and starts the new one at once.</summary>
        force
    }
}
