/*
 * Shows the end-of-level result screen: level number, star reward, double-take reward, a
 * new-record marker and a backpack item list, with replay, take and double-take buttons.
 * GameResult receives its atoms and callbacks once, through the constructor, and the view only
 * reads them. Button listeners are added once in Awake and forward each click through the model to
 * its callback. Activate copies the star count into the shared int reference and binds the
 * backpack sub-view, Deactivate unbinds it again, and Render refreshes texts and button states
 * from the current atom values.
 */
using DraneTro.Async;
using Assets.game.views.collection;
using DraneTro.Refs;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.gameResult {
	public sealed class GameResultView : UIAnimatedView<IGameResult> {
		[Header("Texts")]
		public TMP_Text m_levelNumText;
		public TMP_Text m_starsReward;
		public TMP_Text m_doubleTakeAmountText;
		[Header("Custom")]
		public IntReference m_starCount;
		public GameObject m_newRecordRoot;
		public CollectionHorizontalItemsView m_backpackView;
		[Header("Buttons")]
		public Button m_replayButton;
		public Button m_takeButton;
		public Button m_doubleTakeButton;

		/// <summary>
		/// World position of the take button, read fresh on every access so it follows layout
		/// changes.
		/// </summary>
		public Vector3 takePoint => m_takeButton.transform.position;
		public Vector3 doubleTakePoint => m_doubleTakeButton.transform.position;

		protected override void Awake() {
			base.Awake();

			// The lambdas read model when clicked, not at Awake, so they reach whichever model is
			// bound at that moment.
			m_takeButton.onClick.AddListener(() => model.OnTake());
			m_doubleTakeButton.onClick.AddListener(() => model.OnDoubleTake());
			m_replayButton.onClick.AddListener(() => model.OnReplay());
		}

		protected override void Activate() {
			base.Activate();
			// The star reference is written only on activation, so a later change of the stars
			// atom reaches it only after the view is activated again.
			m_starCount.value = model.stars.value;
			m_backpackView.SetModel(model.backpack);
		}

		protected override void Deactivate() {
			base.Deactivate();
			m_backpackView.ResetModel();
		}

		protected override void Render() {
			base.Render();
			m_levelNumText.text = model.levelNum.value;
			m_starsReward.text = model.starsReward.value;
			m_doubleTakeAmountText.text = model.doubleTakeReward.value;

			// The double-take button stays visible but is disabled while doubling is not allowed.
			m_doubleTakeButton.interactable = model.canDoubleTake.value;
			m_newRecordRoot.SetActive(model.newRecord.value);
		}
	}

	/// <summary>
	/// Private setters leave every member fixed after construction.
	/// </summary>
	public class GameResult : IGameResult {
		public GameResult(IAtom<string> levelNum, IAtom<int> stars, IAtom<string> starsReward, IAtom<string> doubleTakeReward, IAtom<bool> canDoubleTake, IAtom<bool> newRecord, ICollectionItems backpack, Action onTake, Action onDoubleTake, Action onReplay) {
			this.levelNum = levelNum;
			this.stars = stars;
			this.starsReward = starsReward;
			this.doubleTakeReward = doubleTakeReward;
			this.canDoubleTake = canDoubleTake;
			this.newRecord = newRecord;
			this.backpack = backpack;
			this.onTake = onTake;
			this.onDoubleTake = onDoubleTake;
			this.onReplay = onReplay;
		}

		public IAtom<string> levelNum { get; private set; }
		public IAtom<int> stars { get; private set; }
		public IAtom<string> starsReward { get; private set; }
		public IAtom<string> doubleTakeReward { get; private set; }
		public IAtom<bool> canDoubleTake { get; private set; }
		public IAtom<bool> newRecord { get; private set; }
		public ICollectionItems backpack { get; private set; }

		public Action onTake { get; private set; }
		public Action onDoubleTake { get; private set; }
		public Action onReplay { get; private set; }

		public void OnDoubleTake() => onDoubleTake.TryInvoke();
		public void OnTake() => onTake.TryInvoke();
		public void OnReplay() => onReplay.TryInvoke();
	}
}
