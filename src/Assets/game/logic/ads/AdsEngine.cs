/*
 * Evaluates the rule lists that decide whether each ad placement may fire. Integer getters are
 * registered by name, and each placement key gets an array of actions built from its config by
 * type. Compare rules read those getters back through GetVariable, so the variables must exist
 * before those rules are checked. CheckActions passes only if every action passes, while
 * UseActions and ViewActions notify each action so it can update its own state.
 */
using System;
using System.Collections.Generic;
using Assets.game.logic.ads.actions;
using Assets.game.model.ads;
using DraneTro.Async;

namespace Assets.game.logic.ads {
    internal class AdsEngine {
        private Dictionary<string, IAction[]> m_actions = new Dictionary<string, IAction[]>();
        private Dictionary<string, Func<int>> m_numberVariables = new Dictionary<string, Func<int>>();

        public void RegisterVariable(string name, Func<int> getter) {
            // Dictionary.Add throws on a duplicate name, so each variable can be registered only
            // once.
            m_numberVariables.Add(name, getter);
        }

        /// <summary>
        /// Checks the placement's rules through Timer.Run and, while they fail, retries after
        /// intervalSeconds until they pass, then calls callback once. There is no way to stop the
        /// polling before that.
        /// </summary>
        public void OnActionsChecked(string key, float intervalSeconds, Action callback) {
            Action func = null;
            // The lambda calls itself through the captured variable, which is why func is declared
            // as null first.
            func = () => {
                if (CheckActions(key)) {
                    callback();
                } else {
                    Timer.Delayed(intervalSeconds, func);
                }
            };

            Timer.Run(func);
        }

        public void RegisterActions(string key, AdsItemDef def) {
            // Actions are created here, so an unknown type or an invalid action config throws at
            // registration, not at the first check.
            var actions = new IAction[def.actions.Length];
            
            for (var i = 0; i < actions.Length; ++i) {
                actions[i] = CreateAction(def.actions[i]);
            }

            m_actions.Add(key, actions);
        }

        public int GetVariable(string name) {
            Func<int> variable;
            if (!m_numberVariables.TryGetValue(name, out variable)) {
                throw new ArgumentOutOfRangeException("name", "Variable name " + name + " not registered");
            }

            return variable();
        }
        
        public bool CheckActions(string name) {
            IAction[] actions;
            if (!m_actions.TryGetValue(name, out actions)) {
                // Unknown keys throw instead of returning false, so a missing registration is
                // never treated as a locked placement.
                throw new ArgumentOutOfRangeException("name", name);
            }

            // Stops at the first failing action, so later actions are not evaluated and log no
            // lock reason.
            foreach (var action in actions) {
                if (!action.IsTrue(name)) {
                    return false;
                }
            }

            return true;
        }

        public void UseActions(string name) {
            IAction[] actions;
            if (!m_actions.TryGetValue(name, out actions)) {
                throw new ArgumentOutOfRangeException("name", name);
            }
            
            foreach (var action in actions) {
                action.OnUse();
            }
        }

        public void ViewActions(string name) {
            IAction[] actions;
            if (!m_actions.TryGetValue(name, out actions)) {
                throw new ArgumentOutOfRangeException("name", name);
            }
            
            foreach (var action in actions) {
                action.OnView();
            }
        }
        
        private IAction CreateAction(AdsActionDef def) {
            // Maps the config type string to an action class. Only compare rules receive this
            // engine, because they read its variables.
            switch (def.type) {
                case "compare":
                    return new CompareNumberAction(def, this);

                case "interval_minutes":
                    return new IntervalMinutesAction(def);

                case "roulette_gold_fee_percent":
                    return new RouletteGoldFeePercentAction(def);
                
                default:
                    throw new ArgumentOutOfRangeException("type", def.type);
            }
        }
    }
}
