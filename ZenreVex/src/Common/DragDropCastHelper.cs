using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace ZenreVex.Common
{
    /// <summary>
    /// A drop target's view model: accepts data of type T when OnDragOver returns true.
    /// </summary>
    public interface IDropReceiver<T>
    {
        bool OnDragOver(T data);
        void Receive(T data);
    }

    /// <summary>
    /// A drag source's view model that offers several data objects at once.
    /// </summary>
    public interface IMultipleDragSource
    {
        List<object> GetDragDatas();
    }

    /// <summary>
    /// Joins DragDropController to view models: the source's DataContext gives the DragInfo, and
    /// the target's DataContext receives, through IDropReceiver&lt;T&gt;, the DragInfo itself or its
    /// first data of type T.
    /// </summary>
    public static class DragDropCastHelper
    {
        public static DragInfo GetDragData(object dataContext)
        {
            if (dataContext == null)
                return null;

            var datas = dataContext is IMultipleDragSource source ? source.GetDragDatas() : new List<object> { dataContext };
            if (datas.Count == 0)
                return null;

            var info = new DragInfo { Datas = new Dictionary<Type, object>() };
            datas.ForEach(info.AddDataAndCast);
            return info;
        }

        /// <summary>
        /// The data of type T the drag carries, from its DragInfo; null when it carries none.
        /// </summary>
        public static T GetDragData<T>(this DragEventArgs e) where T : class
        {
            return (e.Data.GetData(typeof(DragInfo)) as DragInfo)?.GetData<T>();
        }

        public static bool CanDrop(object dataContext, DragInfo info)
        {
            return FindReceiver(dataContext, info, out _) != null;
        }

        public static void Drop(object dataContext, DragInfo info)
        {
            var receiver = FindReceiver(dataContext, info, out var data);
            receiver?.GetMethod(nameof(IDropReceiver<object>.Receive)).Invoke(dataContext, new[] { data });
        }

        private static Type FindReceiver(object dataContext, DragInfo info, out object data)
        {
            data = null;
            if (dataContext == null || info == null)
                return null;

            foreach (var receiver in dataContext.GetType().GetInterfaces().Where(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IDropReceiver<>)))
            {
                var type = receiver.GetGenericArguments()[0];
                data = type == typeof(DragInfo) ? info : info.Datas.Values.FirstOrDefault(type.IsInstanceOfType);
                if (data != null && (bool)receiver.GetMethod(nameof(IDropReceiver<object>.OnDragOver)).Invoke(dataContext, new[] { data }))
                    return receiver;
            }

            data = null;
            return null;
        }
    }

    /// <summary>
    /// Chooses the drag preview template from the dragged data.
    /// </summary>
    public abstract class AdornerTemplateConverter
    {
        public abstract DataTemplate Convert(DragInfo info);
    }

    /// <summary>
    /// Drag preview: the dragged data shown through a template in the adorner layer, placed
    /// relative to the dragged element.
    /// </summary>
    public class DraggedAdorner : Adorner
    {
        private readonly ContentPresenter _presenter;
        private readonly AdornerLayer _layer;
        private double _left;
        private double _top;

        public DraggedAdorner(object data, DataTemplate template, UIElement adornedElement, AdornerLayer layer) : base(adornedElement)
        {
            _layer = layer;
            _presenter = new ContentPresenter { Content = data, ContentTemplate = template };
            AddVisualChild(_presenter);
            IsHitTestVisible = false;
            _layer.Add(this);
        }

        public void SetPosition(double left, double top)
        {
            _left = left;
            _top = top;
            _layer.Update(AdornedElement);
        }

        public void Detach()
        {
            _layer.Remove(this);
        }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index) => _presenter;

        protected override Size MeasureOverride(Size constraint)
        {
            _presenter.Measure(constraint);
            return _presenter.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _presenter.Arrange(new Rect(finalSize));
            return finalSize;
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            var result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            result.Children.Add(new TranslateTransform(_left, _top));
            return result;
        }
    }
}
