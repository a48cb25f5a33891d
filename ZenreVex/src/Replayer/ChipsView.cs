using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using ZenreVex.Replayer.Chips;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Draws chip heaps side by side, each heap a column of chip images stacked from the bottom.
    /// </summary>
    public class ChipsView : ContentControl
    {
        public double ChipWidth { get; set; }

        private List<List<ReplayerChip>> chips;
        public List<List<ReplayerChip>> Chips
        {
            get => chips;
            set
            {
                chips = value;
                var panel = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Bottom };
                foreach (var heap in chips ?? new List<List<ReplayerChip>>())
                {
                    var column = new StackPanel { VerticalAlignment = VerticalAlignment.Bottom };
                    for (int i = heap.Count - 1; i >= 0; i--)
                        column.Children.Add(new Image { Width = ChipWidth, Source = new BitmapImage(new Uri(heap[i].FileName)), Margin = new Thickness(0, 0, 0, -ChipWidth * 0.8) });
                    panel.Children.Add(column);
                }
                Content = panel;
            }
        }
    }
}
