using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Common;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Draws a TournamentsWinGraphViewModel's points as a line scaled to the view, with the zero
	/// line.
	/// </summary>
	public class TournamentsWinGraphView : Canvas
	{
		public TournamentsWinGraphView()
		{
			ClipToBounds = true;
			SizeChanged += (s, e) => Draw();
			DataContextChanged += (s, e) =>
			{
				// Unsubscribing keeps a replaced view model from triggering redraws.
				if (e.OldValue is INotifyPropertyChanged old)
					old.PropertyChanged -= OnViewModelChanged;
				if (e.NewValue is INotifyPropertyChanged model)
					model.PropertyChanged += OnViewModelChanged;
				Draw();
			};
		}

		/// <summary>
		/// Dispatcher.Invoke lets PropertyChanged come from any thread. The caller waits until the
		/// graph is drawn.
		/// </summary>
		private void OnViewModelChanged(object sender, PropertyChangedEventArgs e) => Dispatcher.Invoke(Draw);

		private void Draw()
		{
			Children.Clear();
			var points = (DataContext as TournamentsWinGraphViewModel)?.Points;
			if (points == null || points.Count == 0 || ActualWidth <= 0 || ActualHeight <= 0)
				return;
			// maxX of at least 1 avoids dividing by zero. The Y range always includes 0, so the
			// zero line stays in view. For example, with Y from -50 to 150 and a height of 200, y
			// = 0 maps to 200 - 50/200*200 = 150.
			var maxX = System.Math.Max(1, points.Max(x => x.X));
			var minY = System.Math.Min(0, points.Min(x => x.Y));
			var maxY = System.Math.Max(0, points.Max(x => x.Y));
			var rangeY = maxY - minY == 0 ? 1 : maxY - minY;
			Point ToView(Point p) => new Point(p.X / maxX * ActualWidth, ActualHeight - (p.Y - minY) / rangeY * ActualHeight);
			var zero = ToView(new Point(0, 0)).Y;
			Children.Add(new Line { X1 = 0, X2 = ActualWidth, Y1 = zero, Y2 = zero, Stroke = "#424242".ToBrush(), StrokeThickness = 1 });
			// The line starts at the origin, before the first point.
			Children.Add(new Polyline { Points = new PointCollection(new[] { ToView(new Point(0, 0)) }.Concat(points.Select(ToView))), Stroke = "#31c95a".ToBrush(), StrokeThickness = 2 });
		}
	}
}
