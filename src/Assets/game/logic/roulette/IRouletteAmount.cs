/*
 * Supplies a single integer amount through Get.
 */
namespace Assets.game.logic.roulette
{
    public interface IRouletteAmount
    {
        int Get();
    }
}
