/*
 * Animated authors view paired with an empty model type.
 */
namespace Assets.game.views.authors
{
	public sealed class AuthorsView : UIAnimatedView<IAuthorsViewModel>
	{
		
	}

	public class AuthorsViewModel : IAuthorsViewModel
	{
		
	}
}
