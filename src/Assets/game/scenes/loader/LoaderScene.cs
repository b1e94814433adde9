/*
 * Runs a loading screen. The constructor shows only the settings header and builds the view on two
 * atoms, progress and message. Load shows the view and runs the caller's action with a handler
 * that writes those atoms. It hides the view once both the action and a short minimum delay have
 * finished.
 */
using System;
using System.Linq;
using DraneTro.Async;
using DraneTro.Unity;
using UnityEngine;
using Assets.game.views.loader;

namespace Assets.game.scenes.loader
{
    internal class LoaderScene : SingleViewScene<Assets.game.views.loader.LoaderView, LoaderViewModel>
    {
        private Atom<float> m_progress;
        private Atom<string> m_message;

        /// <summary>
        /// The atoms must exist before CreateView, because the view model takes m_message itself
        /// and reads m_progress.
        /// </summary>
        public LoaderScene() {
            m_progress = Atom.Value(0F);
            m_message = Atom.Value(string.Empty);

            SetHeader(new HeaderState {
                back = false,
                gold = false,
                ticket = false,
                settings = true,
                footer = false
            });

            CreateView(
                Defines.UI.Loader,
                CreateLoaderViewModel()
            );
        }

        /// <summary>
        /// Shows the view, then waits for both the action and a 0.2 second minimum so the loader
        /// never just flashes, then hides it.
        /// </summary>
        public Future Load(Func<ProgressHandler, Future> action) {
            return Future.Value()
                .Then(() => view.Show())
                .Then(() => {
                    return Future.All(
                        Future.Delayed(0.2F),
                        action(new ProgressHandler((float p, string message) => {
                            m_progress.value = p;
                            // A null message falls back to the "LOADING" key.
                            m_message.value = message ?? "LOADING";
                        }))
                    );
                })
                .Then(() => view.HideAndDrop());
        }

        private LoaderViewModel CreateLoaderViewModel() {
            // Progress arrives as a 0–1 fraction and is shown as a whole percent, for example
            // 0.456 becomes 45.6, which rounds to 46.
            return new LoaderViewModel {
                progress = Atom.Func(() => Mathf.RoundToInt(m_progress.value * 100F)),
                message = m_message
            };
        }
    }
}
