/*
 * Animates the roulette strip. Six pooled cells sit in a container that moves down each frame.
 * Rotate shifts the container back up one cell height and hands the recycled cell a new model. The
 * model's roll event starts a three-phase sequence timed on unscaled time. Rolling eases the strip
 * past its target by a random offset. Back eases it onto the exact distance and fires the reward
 * event. Delay shows the lights, then ends with OnRollEnd and the spin event set to false. A
 * counter decides which recycled cell receives the won item.
 */
namespace Assets.game.views.roulette
{
    using System;
    using UnityEngine;
    using System.Linq;
    using DraneTro.Unity.Pools;
    using Assets.utils;

    public sealed class RouletteRollerView : UIView<IRouletteRollerModel>
    {
        public RectTransform m_itemsContainer;
        public RouletteRollerItemView m_itemPrefab;
        public RectTransform m_rollerCenter;
        /// <summary>
        /// The curve's output is the lerp factor, and the phase advances only once the output
        /// reaches 1, so this curve and the back curve must end at 1 or above.
        /// </summary>
        public AnimationCurve m_rollCurve;
        public AnimationCurve m_rollBackCurve;
        [Header("Roll")]
        public int m_rollScrolledItemCount = 30;
        public float m_rollDuration = 5f;
        public float m_rollBackDuration = 0.2f;
        public float m_rollAfterStopDelay = 0.5f;
        [Range(0f, 1f)]
        public float m_rollStopOffsetMin;
        [Range(0f, 1f)]
        public float m_rollStopOffsetMax;
        public GameObject m_lights;
        public UnityEngine.Events.UnityEvent m_onItemAdded = new UnityEngine.Events.UnityEvent();
        [SerializeField]
        private SpinEvent m_onSpin;
        [SerializeField]
        private UnityEngine.Events.UnityEvent m_onReward = new UnityEngine.Events.UnityEvent();

        /// <summary>
        /// There are six cells; Activate starts the counter at half of this, so at 3.
        /// </summary>
        private readonly int m_itemsPerPage = 6;
        private RouletteRollerItemView[] m_itemViews;
        private float m_itemHeight;
        private Vector2 m_containerCenterPosition;
        /// <summary>
        /// Counts cells recycled since the last reset; when it equals m_rollScrolledItemCount, the
        /// next cell gets the won item.
        /// </summary>
        private int m_itemsCount;
        private RollData m_data;
        private RollState m_rollState;

        [Serializable]
        private class SpinEvent : UnityEngine.Events.UnityEvent<bool> { }

        private struct RollData
        {
            public float startTime;
            public float distanceWithOffset;
            public float distanceWithoutOffset;
            public float stopOffset;
            public float lastPosition;
        }

        private enum RollState
        {
            None,
            Rolling,
            Back,
            Delay
        }

        protected override void Activate()
        {
            m_data = new RollData();
            m_itemsCount = m_itemsPerPage / 2;
            m_itemHeight = m_itemPrefab.height;
            m_containerCenterPosition = UnityEngine.Vector2.up * -(m_rollerCenter.anchoredPosition.y - m_itemsContainer.sizeDelta.y * 0.5f);
            m_itemsContainer.anchoredPosition = m_containerCenterPosition;
            CreateItems();
            // This subscription is paired with the unsubscribe in Deactivate, so a deactivated
            // view no longer reacts to rolls.
            model.roll += OnRoll;
        }

        protected override void Deactivate()
        {
            // Setting the state to None first stops Update from moving or rotating cells that are
            // about to be recycled.
            m_rollState = RollState.None;

            model.roll -= OnRoll;
            DestroyItems();
        }

        private void CreateItems()
        {
            if (m_itemViews == null)
            {
                // The array is allocated once and refilled on each activation.
                m_itemViews = new RouletteRollerItemView[m_itemsPerPage];
            }

            for (int i = 0; i < m_itemsPerPage; i++)
            {
                var item = GameObjectPool.Instantiate(m_itemPrefab.gameObject, m_itemsContainer, false);
                // The template may already be hidden below, so each cell is shown itself.
                item.SetActive(true);
                m_itemViews[i] = item.GetComponent<RouletteRollerItemView>();
                m_itemViews[i].position = i * m_itemHeight;
                m_itemViews[i].SetModel(model.GetRandomItem());
            }

            m_itemPrefab.gameObject.SetActive(false);
        }

        private void DestroyItems()
        {
            foreach (var item in m_itemViews)
            {
                // The model is cleared before the object goes back to the pool, so a reused
                // instance carries no old model.
                item.ResetModel();
                GameObjectPool.Recycle(item.gameObject, true);
            }

            Array.Clear(m_itemViews, 0, m_itemViews.Length);
        }

        private void OnRoll()
        {
            float half = m_itemHeight * 0.5f;
            // A random value r gives an offset of -h/2 + r*h; with height 100 and r 0.8 the offset
            // is 30, so the strip runs to 3030 and then settles back to 3000.
            float offset = -half + m_itemHeight * UnityEngine.Random.Range(m_rollStopOffsetMin, m_rollStopOffsetMax);
            float distance = m_rollScrolledItemCount * m_itemHeight;

            // At 30 items and a start of 3, the 27th rotation assigns the won item; a roll of 30
            // rotations ends at 33, which this brings back to 3.
            m_itemsCount %= m_rollScrolledItemCount;

            // A new struct starts lastPosition at 0, so the deltas measure from the start of this
            // roll.
            m_data = new RollData
            {
                stopOffset = offset,
                distanceWithOffset = distance + offset,
                distanceWithoutOffset = distance,
                startTime = Time.unscaledTime
            };
            m_rollState = RollState.Rolling;

            model.OnRollBegin();
            m_onSpin.Invoke(true);
        }

        private void Update()
        {
            if (m_rollState == RollState.None)
                return;

            switch (m_rollState)
            {
                case RollState.Rolling:
                    UpdateRolling();
                    break;
                case RollState.Back:
                    UpdateBackRolling();
                    break;
                case RollState.Delay:
                    UpdateDelay();
                    break;
            }
        }

        private void UpdateRolling()
        {
            // Unscaled time keeps the spin running at normal speed even when the time scale is
            // changed.
            float t = m_rollCurve.Evaluate(Mathf.Clamp01((Time.unscaledTime - m_data.startTime) / m_rollDuration));
            float position = Mathf.Lerp(0f, m_data.distanceWithOffset, t);
            // The container moves by delta, not to an absolute position, because Rotate also
            // shifts it back up.
            float delta = position - m_data.lastPosition;
            m_data.lastPosition = position;

            m_itemsContainer.anchoredPosition += Vector2.down * delta;
            Rotate();

            if (t >= 1f)
            {
                m_rollState = RollState.Back;
                m_data.startTime = Time.unscaledTime;
            }
        }

        private void UpdateBackRolling()
        {
            float t = m_rollBackCurve.Evaluate(Mathf.Clamp01((Time.unscaledTime - m_data.startTime) / m_rollBackDuration));
            // This moves from the overshoot to the exact distance: with an offset of 30 it goes
            // back 30, and with a negative offset it goes forward instead.
            float position = Mathf.Lerp(m_data.distanceWithOffset, m_data.distanceWithoutOffset, t);
            float delta = position - m_data.lastPosition;
            m_data.lastPosition = position;

            m_itemsContainer.anchoredPosition += Vector2.down * delta;
            Rotate();

            if (t >= 1f)
            {
                m_rollState = RollState.Delay;
                m_data.startTime = Time.unscaledTime;
                m_onReward.Invoke();
            }
        }

        private void UpdateDelay()
        {
            float dt = Time.unscaledTime - m_data.startTime;
            if (dt > m_rollAfterStopDelay)
            {
                m_lights.SetActive(false);

                m_rollState = RollState.None;
                model.OnRollEnd();
                m_onSpin.Invoke(false);
            }
            else if (!m_lights.gameObject.activeSelf)
            {
                m_lights.SetActive(true);
            }
        }

        private void Rotate()
        {
            var rotated = false;
            // A loop rather than a single check, so a fast frame can recycle several cells and
            // fire m_onItemAdded once for each.
            while (m_itemsContainer.anchoredPosition.y <= -m_itemHeight)
            {
                m_itemsContainer.anchoredPosition += Vector2.up * m_itemHeight;
                ArrayUtils.ShiftLeft(m_itemViews);

                var nextModel = (++m_itemsCount == m_rollScrolledItemCount) ? model.GetLastWinnedItem() : model.GetRandomItem();

                var last = m_itemViews.Last();
                // The old model goes back to the roller model while the view still references it,
                // so this must come before ResetModel.
                model.ReuseModel(last.model);
                last.ResetModel();
                last.SetModel(nextModel);
                // The recycled cell moves to the end of the sibling order so it is drawn after the
                // others.
                last.rectTransform.SetAsLastSibling();

                rotated = true;
                m_onItemAdded.Invoke();
            }

            if (!rotated)
                return;

            // Positions are reassigned by array index so the recycled cell takes the top slot
            // after the shift.
            for (int i = 0, max = m_itemViews.Length; i < max; i++)
            {
                m_itemViews[i].position = i * m_itemHeight;
            }
        }
    }
}
