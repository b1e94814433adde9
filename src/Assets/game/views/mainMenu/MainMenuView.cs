/*
 * Main menu screen: a bonus sub-view, buttons for play, leaderboard, VK, PvP, quest skip and
 * starter pack, best score and starter pack texts, and a quest panel. Button listeners are added
 * once in Awake and forward through the model to the matching callback. Activate binds the bonus
 * sub-view and Deactivate releases it, while Render copies score, quest and starter pack values
 * from atoms to texts, slider and button visibility.
 */
using DraneTro.Async;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.mainMenu {
	public sealed class MainMenuView : UIView<IMainMenuModel> {
		public MainMenuBonusView m_bonusView;
		
		[Header("Buttons")]
		public Button m_playButton;
		public Button m_leaderboardButton;
		public Button m_vkButton;
		public Button m_pvpButton;
		public Button m_skipQuestButton;
		public Button m_starterpackButton;


		[Header("Texts")]
		public TMP_Text m_bestScore;
		public TMP_Text m_starterpackTimeLeft;

		[Header("Quest")]
		public TMP_Text m_questTitle;
		public TMP_Text m_questText;
		public TMP_Text m_questNumber;
		public Slider m_questSlider;

		protected override void Awake() {
			base.Awake();
			// Play and leaderboard go through named methods, and the others through lambdas that
			// read model at click time.
			m_playButton.onClick.AddListener(PlayClick);
			m_leaderboardButton.onClick.AddListener(LeaderboardClick);
			m_vkButton.onClick.AddListener(()=> { model.OnVkClick(); });
			m_pvpButton.onClick.AddListener(() => { model.OnPvpClick(); });
			m_skipQuestButton.onClick.AddListener(() => { model.OnSkipQuestClick(); });
			m_starterpackButton.onClick.AddListener(() => { model.OnStarterpackClick(); });
		}


		protected override void Activate() {
			m_bonusView.SetModel(model.bonus);
		}

		protected override void Deactivate() {
			base.Deactivate();
			m_bonusView.ResetModel();
		}

		protected override void Render() {
			// Concatenating with an empty string turns the int score into its text.
			m_bestScore.text = "" + model.bestScore.value;

			m_questTitle.text = model.questTitle.value;
			m_questText.text = model.questText.value;
			m_questNumber.text = model.questNumber.value;
			// The slider gets the float progress as is, so it has to fit the slider's range set on
			// the prefab.
			m_questSlider.value = model.questProgress.value;
			// The skip quest button is hidden rather than disabled when the quest cannot be
			// closed.
			m_skipQuestButton.gameObject.SetActive(model.questCanClose.value);

			m_starterpackTimeLeft.text = model.starterpackTimeLeft.value;
			// The starter pack button is shown only while the offer is active, and its time text
			// is updated either way.
			m_starterpackButton.gameObject.SetActive(model.starterpackActive.value);
		}

		void LikeClick() {
		}

		void PlayClick() {
			model.OnPlayClick();
		}

		void LeaderboardClick() {
			model.OnLeaderBoardClick();
		}
	}

	/// <summary>
	/// Filled through public setters instead of a constructor, so every atom, callback and bonus
	/// model has to be assigned before the view binds and reads it.
	/// </summary>
	public class MainMenuModel : IMainMenuModel {

		public MainMenuModel() { }

		public IMainMenuBonusViewModel bonus { get; set; }

		public IAtom<int> bestScore { get; set; }
		public IAtom<bool> canSpin { get; set; }
		public IAtom<string> newCollection { get; set; }
		public IAtom<string> newSets { get; set; }

		public Action onLeaderboardClick { get; set; }
		public Action onPlayClick { get; set; }
		public Action onVkClick { get; set; }
		public Action onPvpClick { get; set; }
		public Action onSkipQuestClick { get; set; }
		public Action onStarterpackClick { get; set; }

		public IAtom<string> questTitle { get; set; }
		public IAtom<string> questText { get; set; }
		public IAtom<string> questNumber { get; set; }
		public IAtom<float> questProgress { get; set; }
		public IAtom<bool> questCanClose { get; set; }
		public IAtom<string> starterpackTimeLeft { get; set; }
		public IAtom<bool> starterpackActive { get; set; }

		/// <summary>
		/// Each OnXxxClick handler just forwards to its callback through TryInvoke.
		/// </summary>
		public void OnLeaderBoardClick() {
			onLeaderboardClick.TryInvoke();
		}

		public void OnPlayClick() {
			onPlayClick.TryInvoke();
		}

		public void OnVkClick() {
			onVkClick.TryInvoke();
		}

		public void OnPvpClick() {
			onPvpClick.TryInvoke();
		}

		public void OnSkipQuestClick() {
			onSkipQuestClick.TryInvoke();
		}

		public void OnStarterpackClick() {
			onStarterpackClick.TryInvoke();
		}
	}
}
