/*
 * Implements a config rule that compares a registered engine variable with a fixed threshold using
 * greater_or_equal, equal or less_or_equal. The value compared is the variable minus an offset.
 * When afterUse is restart, each use or view stores the variable's current value as the new
 * offset, so from then on the rule counts only growth since that moment. A missing variable or an
 * unknown comparison throws in the constructor, while an unknown afterUse throws only at the first
 * use or view.
 */
using System;
using Assets.game.model.ads;
using DraneTro.Logging;

namespace Assets.game.logic.ads.actions {
    internal class CompareNumberAction : IAction {
        private static readonly ILog m_log = LogManager.GetLogger("Ads");

        private readonly AdsActionDef m_def;
        private readonly AdsEngine m_ads;
        private readonly IComp m_comp;

        /// <summary>
        /// Baseline subtracted from the variable. It stays zero until the first restart, so the raw
        /// value is compared until then.
        /// </summary>
        private int m_offset = 0;
        /// <summary>
        /// Kept only for the debug message; later checks recompute it.
        /// </summary>
        private int m_relativeValue;

        public CompareNumberAction(AdsActionDef def, AdsEngine ads) {
            m_def = def;
            m_ads = ads;

            if (def.variable == null) {
                // name reads m_def, which is already assigned above, so the message can include
                // it.
                throw new ArgumentNullException("variable", "null at " + name);
            }
            
            switch (def.comp) {
                case "greater_or_equal":
                    m_comp = new GreaterOrEqual();
                    break;

                case "equal":
                    m_comp = new Equal();
                    break;

                case "less_or_equal":
                    m_comp = new LessOrEqual();
                    break;

                default:
                    throw new ArgumentOutOfRangeException("comp", def.comp + " at " + name);
            }
        }

        public string name { get { return m_def.name; } }
        
        public bool IsTrue(string caller) {
            // Example: game_losses is 5, the offset is 3 after a restart, and the rule is
            // greater_or_equal 2, so the relative value 2 passes. After another use the offset
            // becomes 5, and the rule fails until two more losses.
            m_relativeValue = GetValue() - m_offset;
            if (m_comp.IsTrue(m_relativeValue, m_def.value)) {
                return true;
            }

            m_log.DebugFormat("{0} locked by {1}: {2}", caller, m_def.name, m_comp.Stringify(m_relativeValue, m_def.value));
            return false;
        }

        public void OnUse() {

            // null keeps comparing the raw total, and restart re-bases on the current value.
            // OnView applies the same switch, so a view resets the rule just as a use does.
            switch (m_def.afterUse) {
                case "restart":
                    m_offset = GetValue();
                    break;
                case null:
                    break;
                    
                default:
                    throw new ArgumentOutOfRangeException("afterUse", m_def.afterUse + " at " + name);
            }
        }

        public void OnView() {
            switch (m_def.afterUse) {
                case "restart":
                    m_offset = GetValue();
                    break;
                case null:
                    break; 
                
                default:
                    throw new ArgumentOutOfRangeException("afterUse", m_def.afterUse + " at " + name);
            }
        }

        private int GetValue() {
            return m_ads.GetVariable(m_def.variable);
        }

        /// <summary>
        /// Stringify writes the opposite relation because it is logged only when the comparison
        /// fails.
        /// </summary>
        private class GreaterOrEqual : IComp {
            public bool IsTrue(int a, int b) {
                return a >= b;
            }

            public string Stringify(int a, int b) {
                return a + " < " + b;
            }
        }

        private class Equal : IComp {
            public bool IsTrue(int a, int b) {
                return a == b;
            }

            public string Stringify(int a, int b) {
                return a + " != " + b;
            }
        }

        private class LessOrEqual : IComp {
            public bool IsTrue(int a, int b) {
                return a <= b;
            }

            public string Stringify(int a, int b) {
                return a + " > " + b;
            }
        }
        
        private interface IComp {
            bool IsTrue(int a, int b);
            string Stringify(int a, int b);
        }
    }
}
