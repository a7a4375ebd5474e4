// Replacement of Prism's Prism.Mvvm.ViewModelLocationProvider (Prism is not served here): the
// view models registered for view types, built by the factory the bootstrapper sets.
using System;
using System.Collections.Generic;

namespace Prism.Mvvm
{
    public static class ViewModelLocationProvider
    {
        private static readonly Dictionary<Type, Type> _viewModelTypes = new Dictionary<Type, Type>();
        private static Func<Type, object> _defaultViewModelFactory = Activator.CreateInstance;

        /// <summary>
        /// Pairs a view type with its view model; a later call for the same view replaces the pair.
        /// </summary>
        public static void Register<TView, TViewModel>()
        {
            _viewModelTypes[typeof(TView)] = typeof(TViewModel);
        }

        public static void SetDefaultViewModelFactory(Func<Type, object> viewModelFactory)
        {
            _defaultViewModelFactory = viewModelFactory;
        }

        /// <summary>
        /// Builds the view model registered for the view's type and hands it to the callback;
        /// a view with no registration is left as it is.
        /// </summary>
        public static void AutoWireViewModelChanged(object view, Action<object, object> setDataContextCallback)
        {
            if (_viewModelTypes.TryGetValue(view.GetType(), out var viewModelType))
            {
                setDataContextCallback(view, _defaultViewModelFactory(viewModelType));
            }
        }
    }
}
