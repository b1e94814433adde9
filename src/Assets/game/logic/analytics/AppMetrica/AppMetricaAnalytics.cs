/*
 * Sends the base class's analytics events to AppMetrica. Overloads take up to three parameter
 * names followed by a value and nest them into one-key dictionaries, so keys a, b, c with value v
 * are reported as {a: {b: {c: v}}}. String and int values are cast to object so that each depth
 * shares one private overload.
 */
using System.Collections.Generic;

namespace Assets.game.logic.analytics.AppMetrica {
    public sealed class AppMetricaAnalytics : BaseAnalytics {
        protected override void Report(string evt) {
            global::AppMetrica.Instance.ReportEvent(evt);
        }

        void Report(string evt, string p1, object p2) {
            global::AppMetrica.Instance.ReportEvent(evt, Pair(p1, p2));
        }
        
        protected override void Report(string evt, string p1, string p2) {
            Report(evt, p1, (object) p2);
        }

        protected override void Report(string evt, string p1, int p2) {
            Report(evt, p1, (object) p2);
        }

        void Report(string evt, string p1, string p2, object p3) {
            global::AppMetrica.Instance.ReportEvent(evt, Pair(p1, Pair(p2, p3)));
        }
        
        protected override void Report(string evt, string p1, string p2, string p3) {
            Report(evt, p1, p2, (object) p3);
        }

        protected override void Report(string evt, string p1, string p2, int p3) {
            Report(evt, p1, p2, (object) p3);
        }

        void Report(string evt, string p1, string p2, string p3, object p4) {
            global::AppMetrica.Instance.ReportEvent(evt, Pair(p1, Pair(p2, Pair(p3, p4))));
        }
        
        protected override void Report(string evt, string p1, string p2, string p3, string p4) {
            Report(evt, p1, p2, p3, (object) p4);
        }

        protected override void Report(string evt, string p1, string p2, string p3, int p4) {
            Report(evt, p1, p2, p3, (object) p4);
        }

        /// <summary>
        /// Builds a new one-entry dictionary for each level of nesting, so no dictionary is shared
        /// between calls.
        /// </summary>
        Dictionary<string, object> Pair(string key, object value) {
            var pair = new Dictionary<string, object>();
            pair.Add(key, value);
            return pair;
        }
    }
}
