/*
 * Opens the authors screen with only the back button enabled in the header and the footer left
 * unset.
 */
using Assets.game.views.authors;
using DraneTro.Async;

namespace Assets.game.scenes.authors
{
	class AuthorsScene : SingleViewScene<AuthorsView, IAuthorsViewModel>
	{
		public AuthorsScene()
		{
			SetHeader(new AppSceneBase.HeaderState()
			{
				back = true,
				gold = false,
				ticket = false,
				settings = false
			});
			CreateView(Defines.UI.Authors, new AuthorsViewModel());
		}
	}
}
