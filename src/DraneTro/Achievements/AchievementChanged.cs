/*
 * Handler signature that is passed the one Achievement that has changed.
 */
namespace DraneTro.Achievements
{
    public delegate void AchievementChanged(Achievement achievement);
}
