/*
 * Base view contract: Unity transform and object access, a model reset, and Show and Hide that
 * return Futures. IView<TModel> adds a typed model.
 */
using DraneTro.Async;
using UnityEngine;

namespace Assets.game.views
{
    public interface IView
    {
        RectTransform rectTransform { get; }
        GameObject gameObject { get; }
        void ResetModel();
        Future Show();
        Future Hide();
    }

    public interface IView<TModel> : IView
    {
        TModel model { get; }
        void SetModel(TModel model);
    }
}
