using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.game;
using Assets.game.scenes;
using Assets.game.views;
using Assets.game.views.alertBox;
using Assets.game.views.collection;
using Assets.game.views.game;
using DraneTro.Async;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Views loaded from their prefabs through UIViews on the bare engine stand-in (no game boot: views need no services).
    /// </summary>
    public class ViewTests
    {
        readonly List<string> m_errors = new List<string>();

        void Stage()
        {
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<RectTransform>();
            canvas.AddComponent<Canvas>();
            UIViews.root = canvas.transform;
            Application.logMessageReceived += (message, stack, type) =>
            {
                if (type == LogType.Error || type == LogType.Exception)
                    m_errors.Add(message);
            };
        }

        static string Text(Component view, string name)
        {
            return view.GetComponentsInChildren<TMP_Text>(true).First(t => t.gameObject.name == name).text;
        }

        [Fact]
        public void Every_used_prefab_path_resolves_into_its_view_and_renders_a_model()
        {
            if (Isolated.Enter(this)) return;
            Stage();
            var unused = new[] { Defines.UI.GameDoor, Defines.UI.VkPromo, Defines.UI.VkLeaderboard };
            var paths = typeof(Defines.UI).GetFields().Select(f => (string)f.GetValue(null)).Except(unused).ToArray();
            Assert.Equal(29, paths.Length);

            var resolve = typeof(UIViews).GetMethod(nameof(UIViews.Resolve));
            foreach (var path in paths)
            {
                var prefab = Resources.Load<GameObject>(path);
                Assert.True(prefab != null, path);
                var viewType = prefab.GetComponent<IView>().GetType();
                var modelType = ModelType(viewType);
                var view = (IView)resolve.MakeGenericMethod(viewType, modelType)
                    .Invoke(null, new[] { path, Fakes.Make(modelType, 2), null });
                view.Show();
                EngineRunner.RunSeconds(1f);

                Assert.True(view.gameObject.activeInHierarchy, path);
                Assert.Same(UIViews.root, view.rectTransform.parent);
                Assert.True(m_errors.Count == 0, path + ": " + string.Join("\n", m_errors));
                view.HideAndDropImmediate();
            }
        }

        static Type ModelType(Type viewType)
        {
            for (var t = viewType; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(UIView<>))
                    return t.GetGenericArguments()[0];
            }
            throw new ArgumentException(viewType.Name);
        }

        [Fact]
        public void A_view_shows_its_models_values_and_follows_an_atom()
        {
            if (Isolated.Enter(this)) return;
            Stage();
            var title = Atom.Value("Quit game");
            var view = UIViews.Resolve<AlertBoxView, IAlertBoxModel>(Defines.UI.AlertBox, new AlertBoxModel
            {
                title = title,
                message = Atom.Value("Really?"),
                positive = new AlertBoxButtonModel { text = Atom.Value("Stay") },
            });
            view.Show();

            Assert.Equal("Quit game", Text(view, "title"));
            Assert.Equal("Really?", Text(view, "message"));
            Assert.Equal("Stay", Text(view, "positiveText"));
            Assert.True(view.m_positiveRoot.activeInHierarchy);
            Assert.False(view.m_negativeRoot.activeInHierarchy);

            title.value = "Leave?";
            Assert.Equal("Leave?", Text(view, "title"));

            // Hidden, it stops following; shown again, it catches up.
            view.Hide();
            title.value = "Later";
            view.Show();
            Assert.Equal("Later", Text(view, "title"));
        }

        [Fact]
        public void A_pressed_button_calls_its_model()
        {
            if (Isolated.Enter(this)) return;
            Stage();
            var pressed = new List<string>();
            var view = UIViews.Resolve<AlertBoxView, IAlertBoxModel>(Defines.UI.AlertBox, new AlertBoxModel
            {
                title = Atom.Value("t"),
                message = Atom.Value("m"),
                onClose = () => pressed.Add("close"),
                positive = new AlertBoxButtonModel { text = Atom.Value("Yes"), onClick = () => pressed.Add("yes") },
                negative = new AlertBoxButtonModel { text = Atom.Value("No"), onClick = () => pressed.Add("no") },
            });
            view.Show();

            view.m_negativeButton.onClick.Invoke();
            view.m_positioveButton.onClick.Invoke();
            view.m_closeButton.onClick.Invoke();

            Assert.Equal(new[] { "no", "yes", "close" }, pressed);
        }

        [Fact]
        public void A_list_view_adds_keeps_and_drops_item_views_as_its_models_change()
        {
            if (Isolated.Enter(this)) return;
            Stage();
            Func<string, ICollectionItemViewModel> item = key => new CollectionCurrencyViewModel
            {
                key = key, amount = Atom.Value(key.Length * 10), type = Atom.Value("gold")
            };
            var items = Atom.Value(new[] { item("a"), item("bb") });
            // Wide enough for three items of 150.
            Resources.Load<GameObject>(Defines.UI.GamePause).GetComponent<GamePauseView>()
                .m_backpackView.rectTransform.sizeDelta = new Vector2(450f, 250f);
            var view = UIViews.Resolve<GamePauseView, GamePauseViewModel>(Defines.UI.GamePause, new GamePauseViewModel
            {
                backpack = new CollectionItems(items, Atom.Value(3))
            });
            view.Show();
            var content = view.m_backpackView.scroll.content;
            Func<CollectionCurrencyView[]> shown = () => content.GetComponentsInChildren<CollectionCurrencyView>();

            Assert.Equal(new[] { "10", "20" }, shown().Select(v => Text(v, "amount")));
            var kept = shown()[1];

            items.value = new[] { item("bb"), item("ccc") };
            EngineRunner.RunSeconds(1f);

            Assert.Equal(new[] { "bb", "ccc" }, shown().Select(v => ((ICollectionItemViewModel)v.model).key));
            Assert.Same(kept, shown()[0]);
            Assert.Equal("30", Text(shown()[1], "amount"));
            Assert.Empty(m_errors);
        }

        /// <summary>
        /// Minimal models: interfaces answered by a proxy, every value a placeholder of its type (strings unique, numbers
        /// 1, arrays of three, atoms holding such values).
        /// </summary>
        public static class Fakes
        {
            static int s_count;

            public static object Make(Type type, int depth)
            {
                if (type == typeof(string))
                    return "s" + (++s_count);
                if (type.IsEnum || type == typeof(bool) || Nullable.GetUnderlyingType(type) != null)
                    return Activator.CreateInstance(type);
                if (type.IsPrimitive)
                    return Convert.ChangeType(1, type);
                if (type.IsValueType)
                    return Activator.CreateInstance(type);
                if (type.IsArray)
                {
                    var array = Array.CreateInstance(type.GetElementType(), depth > 0 ? 3 : 0);
                    for (var i = 0; i < array.Length; i++)
                        array.SetValue(Make(type.GetElementType(), depth - 1), i);
                    return array;
                }
                if (type.IsGenericType)
                {
                    var definition = type.GetGenericTypeDefinition();
                    var argument = type.GetGenericArguments()[0];
                    if (definition == typeof(IAtom<>) || definition == typeof(Atom<>))
                        return typeof(Atom).GetMethod(nameof(Atom.Value)).MakeGenericMethod(argument)
                            .Invoke(null, new[] { Make(argument, depth) });
                    if (definition == typeof(IEnumerable<>))
                        return Make(argument.MakeArrayType(), depth);
                }
                if (typeof(Delegate).IsAssignableFrom(type) || typeof(UnityEngine.Object).IsAssignableFrom(type))
                    return null;
                if (type.IsInterface)
                {
                    // A list picks its item view by the model's interface: answer the most derived one.
                    var derived = type.Assembly.GetTypes().Where(t => t.IsInterface && t != type && type.IsAssignableFrom(t))
                        .OrderBy(t => t.FullName, StringComparer.Ordinal).ToArray();
                    type = derived.FirstOrDefault(t => !derived.Any(d => d != t && t.IsAssignableFrom(d))) ?? type;
                    var proxy = (FakeModel)DispatchProxy.Create(type, typeof(FakeModel));
                    proxy.depth = depth;
                    return proxy;
                }
                var ctor = type.GetConstructor(Type.EmptyTypes);
                if (ctor == null)
                    return null;
                var instance = ctor.Invoke(null);
                foreach (var property in type.GetProperties().Where(p => p.CanWrite && p.GetSetMethod() != null))
                    property.SetValue(instance, Make(property.PropertyType, depth));
                return instance;
            }
        }

        public class FakeModel : DispatchProxy
        {
            readonly Dictionary<MethodInfo, object> m_values = new Dictionary<MethodInfo, object>();
            internal int depth;

            protected override object Invoke(MethodInfo method, object[] args)
            {
                if (method.ReturnType == typeof(void))
                    return null;
                object value;
                if (!m_values.TryGetValue(method, out value))
                    m_values[method] = value = Fakes.Make(method.ReturnType, depth);
                return value;
            }
        }
    }
}
