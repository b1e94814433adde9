/*
 * Pools UI view objects per Resources prefab path, with all state held in static fields shared by
 * every caller. Resolve takes a pooled instance for the path, or creates a new one under the given
 * or default root. It records which path the view came from, moves the view to the top of its
 * siblings and assigns its model. Drop uses the recorded path to push the object back onto that
 * path's stack and then clears the model. Loaded prefabs are cached by path, and Preload puts one
 * idle instance into a path's pool ahead of time.
 */
using System;
using System.Collections.Generic;
using DraneTro.Unity.Pools;
using Assets.game.views;
using UnityEngine;

namespace Assets.game.scenes
{
    public static class UIViews
    {
        public static Transform root {
            get; set;
        }

        /// <summary>
        /// Prefabs loaded from Resources, cached by path so each path is loaded only once; entries
        /// are never removed.
        /// </summary>
        private static Dictionary<string, GameObject> m_prefabs = new Dictionary<string, GameObject>();
        /// <summary>
        /// Views currently handed out, mapped to the path they came from; Drop ignores any view
        /// that is not here.
        /// </summary>
        private static Dictionary<IView, string> m_pathes = new Dictionary<IView, string>();
        /// <summary>
        /// Idle instances for each path, reused last-in first-out.
        /// </summary>
        private static Dictionary<string, Stack<GameObject>> m_gameObjects = new Dictionary<string, Stack<GameObject>>();

        public static void Preload(string prefabPath)
        {
            if (prefabPath == null) {
                throw new ArgumentNullException("prefabPath");
            }
            GameObject gameObject = InstantiateGO(prefabPath, null);
            ReturnGO(prefabPath, gameObject);
        }

        public static TView Resolve<TView, TModel>(string prefabPath, TModel model, Transform root = null)
            where TView : IView<TModel>
        {
            if (prefabPath == null) {
                throw new ArgumentNullException("prefabPath");
            }
            if (model == null) {
                throw new ArgumentNullException("model");
            }
            // An explicit parent wins; null falls back to the shared root.
            root = root ?? UIViews.root;
            TView view;
            Stack<GameObject> items;
            if (m_gameObjects.TryGetValue(prefabPath, out items) && items.Count > 0) {
                view = items.Pop().GetComponent<TView>();
                // Passing false keeps the pooled object's local layout rather than its world
                // position when it is re-parented.
                view.rectTransform.SetParent(root, false);
            } else {
                GameObject gameObject = InstantiateGO(prefabPath, root);
                view = gameObject.GetComponent<TView>();
                if (view == null) {
                    throw new Exception(typeof(TView).Name + " not attached to " + prefabPath);
                }
            }
            // Dictionary.Add throws if the same view is resolved again without a Drop in between.
            m_pathes.Add(view, prefabPath);
            // Moving the view to last place draws it above its siblings under the same parent.
            view.rectTransform.SetAsLastSibling();
            // The model is set only after parenting and ordering, so the view receives it already
            // in place.
            view.SetModel(model);
            return view;
        }
        
        public static void Drop<TView>(TView view) where TView : IView
        {
            if (view == null) {
                throw new ArgumentNullException("view");
            }
            string prefabPath;
            // Views that did not come from Resolve, or that were already dropped, make Drop a
            // no-op.
            if (!m_pathes.TryGetValue(view, out prefabPath)) {
                return;
            }
            m_pathes.Remove(view);
            ReturnGO(prefabPath, view.rectTransform.gameObject);
            // The model is cleared after the object is back in the pool.
            view.ResetModel();
        }

        private static GameObject InstantiateGO(string prefabPath, Transform parent)
        {
            GameObject prefab;
            if (!m_prefabs.TryGetValue(prefabPath, out prefab)) {
                prefab = Resources.Load<GameObject>(prefabPath);
                if (prefab == null) {
                    throw new Exception("prefab " + prefabPath + " not exists");
                }
                m_prefabs.Add(prefabPath, prefab);
            }
            GameObject gameObject = GameObjectPool.Instantiate(prefab, parent, false);
            // Every new instance starts inactive, whether it is preloaded or created on demand.
            gameObject.SetActive(false);
            return gameObject;
        }

        private static void ReturnGO(string prefabPath, GameObject gameObject)
        {
            Stack<GameObject> items;
            if (!m_gameObjects.TryGetValue(prefabPath, out items)) {
                // A path's stack is created the first time an object of that path is returned.
                m_gameObjects.Add(prefabPath, items = new Stack<GameObject>());
            }
            items.Push(gameObject);
        }
    }
}
