/*
 * Provides the notes settings control and its view model for a ConfigNotes. SetModel copies the
 * two font sizes and wraps each of the five colors in its own ColorPickerViewModel. The view binds
 * to these, and GetModel reads the sizes and each picker's SelectedColor back onto a ConfigNotes.
 * AvailableFontSizes and Preview stay outside that round trip.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ZenreVex.Common;
using ZenreVex.DataView;

namespace ZenreVex.Config
{
    /// <summary>
    /// Interaction logic for ConfigNotesView.xaml
    /// </summary>
    public partial class ConfigNotesView : UserControl
    {
        public ConfigNotesView()
        {
            InitializeComponent();
        }
    }
    /// <summary>
    /// Font sizes are held as plain values, while each color lives in its own picker view model.
    /// </summary>
    public class ConfigNotesViewModel : ConfigViewModelBase<ConfigNotes>
    {
        /// <summary>
        /// Neither SetModel nor GetModel touches this list. Its setter raises no change
        /// notification, so a list assigned after the view has bound is not shown.
        /// </summary>
        List<double> availableFontSizes;
        double notesFontSize;
        ColorPickerViewModel notesForeground;
        double dateFontSize;
        ColorPickerViewModel dateForeground;
        ColorPickerViewModel background;
        ColorPickerViewModel separatorBrush;
        ColorPickerViewModel statNoteMarkerBrush;
        FrameworkElement preview;

        /// <summary>
        /// Each call builds new ColorPickerViewModel instances, so pickers from an earlier call and
        /// their pending selections are dropped.
        /// </summary>
        public override void SetModel(ConfigNotes model)
        {
            NotesFontSize = model.NotesFontSize;
            NotesForeground = new ColorPickerViewModel(model.NotesForeground);
            DateFontSize = model.DateFontSize;
            DateForeground = new ColorPickerViewModel(model.DateForeground);
            Background = new ColorPickerViewModel(model.Background);
            SeparatorBrush = new ColorPickerViewModel(model.SeparatorBrush);
            StatNoteMarkerBrush = new ColorPickerViewModel(model.StatNoteMarkerBrush);
        }

        /// <summary>
        /// Copies the sizes and each picker's SelectedColor onto the given ConfigNotes and returns
        /// that same instance. The pickers are null until SetModel has run.
        /// </summary>
        public override ConfigNotes GetModel(ConfigNotes model)
        {
            model.NotesFontSize = NotesFontSize;
            model.NotesForeground = NotesForeground.SelectedColor;
            model.DateFontSize = DateFontSize;
            model.DateForeground = DateForeground.SelectedColor;
            model.Background = Background.SelectedColor;
            model.SeparatorBrush = SeparatorBrush.SelectedColor;
            model.StatNoteMarkerBrush = StatNoteMarkerBrush.SelectedColor;
            return model;
        }

        /// <summary>
        /// Gets or sets AvailableFontSizes
        /// </summary>
        public List<double> AvailableFontSizes
        {
            get { return availableFontSizes; }
            set { availableFontSizes = value; }
        }
        /// <summary>
        /// Gets or sets NotesFontSize
        /// </summary>
        public double NotesFontSize
        {
            get { return notesFontSize; }
            // Raises the notification even when the value is unchanged, as every notifying setter
            // here does.
            set { notesFontSize = value; RaisePropertyChanged("NotesFontSize"); }
        }
        /// <summary>
        /// Gets or sets NotesForeground
        /// </summary>
        public ColorPickerViewModel NotesForeground
        {
            get { return notesForeground; }
            set { notesForeground = value; RaisePropertyChanged("NotesForeground"); }
        }
        /// <summary>
        /// Gets or sets DateFontSize
        /// </summary>
        public double DateFontSize
        {
            get { return dateFontSize; }
            set { dateFontSize = value; RaisePropertyChanged("DateFontSize"); }
        }
        /// <summary>
        /// Gets or sets DateForeground
        /// </summary>
        public ColorPickerViewModel DateForeground
        {
            get { return dateForeground; }
            set { dateForeground = value; RaisePropertyChanged("DateForeground"); }
        }
        /// <summary>
        /// Gets or sets Background
        /// </summary>
        public ColorPickerViewModel Background
        {
            get { return background; }
            set { background = value; RaisePropertyChanged("Background"); }
        }
        /// <summary>
        /// Gets or sets SeparatorBrush
        /// </summary>
        public ColorPickerViewModel SeparatorBrush
        {
            get { return separatorBrush; }
            set { separatorBrush = value; RaisePropertyChanged("SeparatorBrush"); }
        }
        /// <summary>
        /// Gets or sets StatNoteMarkerBrush
        /// </summary>
        public ColorPickerViewModel StatNoteMarkerBrush
        {
            get { return statNoteMarkerBrush; }
            set { statNoteMarkerBrush = value; RaisePropertyChanged("StatNoteMarkerBrush"); }
        }
        /// <summary>
        /// Gets or sets Preview
        /// </summary>
        public FrameworkElement Preview
        {
            // Holds a WPF element for display only; SetModel and GetModel leave it untouched, so
            // it never reaches the model.
            get { return preview; }
            set { preview = value; RaisePropertyChanged("Preview"); }
        }
    }
}
