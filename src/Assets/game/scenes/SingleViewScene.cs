/*
 * Gives a scene exactly one view, built from a prefab through UIViews and tied to the scene
 * lifecycle. Pausing hides the view, resuming shows it, and dropping hides it and then hands it
 * back to UIViews. CreateView must run once before the view property is read. The extension
 * methods let any view be hidden and released in one call.
 */
using System;
using Assets.game.views;
using Assets.game.views.common;
using DraneTro.Async;
using DraneTro.Audio;
using DraneTro.Localization;
using DraneTro.Unity;
using UnityEngine;

namespace Assets.game.scenes
{
    internal abstract class SingleViewScene<TView, TViewModel> : 
        AppSceneBase,
        ISceneWithView where TView : IView<TViewModel>
    {

        private TView m_view;

        protected SingleViewScene()
        {
        }

        public TView view {
            get {
                // Reading the view before CreateView has stored it fails loudly instead of
                // returning an empty view.
                if (m_view == null) {
                    throw new InvalidOperationException("Cannot assecc view until CreateView() call");
                }
                return m_view;
            }
        }

        IView ISceneWithView.view
        {
            get { return this.view; }
        }

        protected void CreateView(string viewPrefabPath, TViewModel viewModel, Transform parent = null)
        {
            // A second CreateView would orphan the first view, which could then never be dropped,
            // so it is rejected.
            if (m_view != null) {
                throw new InvalidOperationException("View already created");
            }
            using(ViewContext.FirstRenderScope()) {
                m_view = UIViews.Resolve<TView, TViewModel>(viewPrefabPath, viewModel, parent);
            }
            m_view.Show();
        }
        
        protected override void OnDrop()
        {
            base.OnDrop();
            // Goes through the extension, so a scene that never created its view drops nothing
            // instead of failing.
            m_view.HideAndDrop();
        }

        protected override void OnPause()
        {
            base.OnPause();
            m_view.Hide();
        }

        protected override void OnResume()
        {
            base.OnResume();
            m_view.Show();
        }
    }
    
    public static class UIViewsExtensions
    {
        public static Future HideAndDrop(this IView view)
        {
            if (view == null) return Future.Value();
            // The object goes back to the pool only after the hide future completes, so any hide
            // animation can finish on screen first.
            return view.Hide().Then(() => UIViews.Drop(view));
        }
        
        public static void HideAndDropImmediate(this IView view)
        {
            if (view == null) {
                return;
            }
            // Does not wait for the hide to finish; the view is returned to the pool at once.
            view.Hide();
            UIViews.Drop(view);
        }
    }
}
