using System.Linq;
using DraneTro.Switchers;
using DraneTro.Switchers.Probability;
using DraneTro.Switchers.Random;
using DraneTro.Switchers.Single;
using Xunit;

namespace Game.Tests
{
    public class SwitcherTests
    {
        class Weighted : IHasProbability
        {
            public Weighted(string name, float probability)
            {
                this.name = name;
                this.probability = probability;
            }

            public string name { get; private set; }
            public float probability { get; private set; }
        }

        static readonly string[] ITEMS = { "a", "b", "c" };

        #region SwitcherOverride

        [Fact]
        public void SwitcherOverride_OverrideWinsWhileItsConditionHolds()
        {
            var holds = true;
            var switcher = SwitcherOverride.From(new SingleSwitcher<string>("inner"));
            switcher.Override(new SingleSwitcher<string>("forced"), () => holds);

            Assert.Equal("forced", switcher.Switch(ITEMS));
            holds = false;
            Assert.Equal("inner", switcher.Switch(ITEMS));
            holds = true;
            Assert.Equal("forced", switcher.Switch(ITEMS));
        }

        [Fact]
        public void SwitcherOverride_FirstHoldingOverrideWins()
        {
            var firstHolds = true;
            var switcher = SwitcherOverride.From<string>(new SingleSwitcher<string>("inner"));
            switcher.Override(new SingleSwitcher<string>("first"), () => firstHolds);
            switcher.Override(new SingleSwitcher<string>("second"), () => true);

            Assert.Equal("first", switcher.Switch(ITEMS));
            firstHolds = false;
            Assert.Equal("second", switcher.Switch(ITEMS));
        }

        #endregion

        #region Random pickers

        [Fact]
        public void ProbabilitySwitcher_PicksInProportionToProbability()
        {
            if (Isolated.Enter(this)) return;

            UnityEngine.Random.InitState(12345);
            var items = new[] { new Weighted("a", 1f), new Weighted("none", 0f), new Weighted("b", 3f), new Weighted("c", 6f) };
            var switcher = new ProbabilitySwitcher<Weighted>();
            const int picks = 20000;

            var counts = Enumerable.Range(0, picks).Select(i => switcher.Switch(items).name)
                .GroupBy(name => name).ToDictionary(g => g.Key, g => g.Count());

            Assert.False(counts.ContainsKey("none"));
            Assert.InRange(counts["a"] / (float)picks, 0.08f, 0.12f);
            Assert.InRange(counts["b"] / (float)picks, 0.27f, 0.33f);
            Assert.InRange(counts["c"] / (float)picks, 0.57f, 0.63f);
        }

        [Fact]
        public void RandomSwitcher_PicksUniformly()
        {
            if (Isolated.Enter(this)) return;

            UnityEngine.Random.InitState(54321);
            var switcher = new RandomSwitcher<string>();
            const int picks = 9000;

            var counts = Enumerable.Range(0, picks).Select(i => switcher.Switch(ITEMS))
                .GroupBy(name => name).ToDictionary(g => g.Key, g => g.Count());

            foreach (var item in ITEMS)
                Assert.InRange(counts[item] / (float)picks, 0.30f, 0.37f);
        }

        #endregion
    }
}
