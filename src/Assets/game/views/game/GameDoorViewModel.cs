/*
 * Model type for the door view, which has no members.
 */
using DraneTro.Async;
namespace Assets.game.views.game
{
       public class GameDoorViewModel
    {
        
    }

}
