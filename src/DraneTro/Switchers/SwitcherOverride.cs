/*
 * Lets From build a SwitcherOverride with its type inferred from the inner switcher.
 */
namespace DraneTro.Switchers
{
    public static class SwitcherOverride
    {
        public static SwitcherOverride<T> From<T>(ISwitcher<T> inner)
        {
            return new SwitcherOverride<T>(inner);
        }
    }
}
