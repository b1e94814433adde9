/*
 * Animated door view bound to GameDoorViewModel, with no members of its own.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.game
{
    public sealed class GameDoorView : UIAnimatedView<GameDoorViewModel>
    {

    }

}
