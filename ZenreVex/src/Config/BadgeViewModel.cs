/*
 * Edits a Badge model for the configuration UI. SetModel copies the model into bindable properties
 * and wraps the expression, border and font settings in child view models. GetModel writes them
 * back into a given model. The background colour is kept in step with a colour picker through its
 * change event. The change-image command copies a chosen file into the images folder, and only the
 * file name is persisted; ImagePath is rebuilt from that name.
 */
using Common;
using Common.Helpers;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;


namespace ZenreVex.Config
{
    public class BadgeViewModel : MultiEntityViewModel<Badge> 
    {
        #region Setup

        public BadgeViewModel(Badge model) : base(model, false)
        {
            // The picker must exist before SetModel runs, because SetModel assigns
            // BackgroundPicker.SelectedColor and would fail on a null picker.
            BackgroundPicker = new ColorPickerViewModel(model.Background);
            BackgroundPicker.SelectedColorChanged += ChangedBackground;
            SetModel(model);
        }

        public override void SetModel(Badge model)
        {
            base.SetModel(model);

            // The display path combines Directories.Images with the stored file name, e.g. a Root
            // of C:\App and the name a.png give C:\App\Config\Images\a.png.
            ImagePath = Directories.Images + "\\" + model.ImageFileName;
            ImageFileName = model.ImageFileName;

            Expression = new StatisticalExpressionViewModel(model.StatisticalExpression)
            {
                ShouldBeBoolean = true
            };

            Text = model.Text;
            // A missing Border or FontOptions is replaced with defaults, so the child view models
            // always have an object to edit.
            Border = new BorderOptionsViewModel(model.Border ?? new BorderOptions());
            FontOptions = new FontOptionsViewModel(model.FontOptions ?? ZenreVex.Common.FontOptions.Default);

            BackgroundPicker.SelectedColor = model.Background;
            // Background is assigned directly as well, so it matches the model even if setting the
            // picker raises no change event.
            Background = model.Background;
        }

        public override Badge GetModel(Badge model)
        {
            // The given model instance is filled in and returned, rather than a new one being
            // created.
            base.GetModel(model);

            model.StatisticalExpression = Expression.GetModel();
            model.Text = Text;
            model.Border = Border.GetModel();

            model.Background = Background;
            model.FontOptions = FontOptions.GetModel();
            // IsText is derived and not edited directly: "Hi" gives true, while null, "" or "   "
            // give false.
            model.IsText = !string.IsNullOrWhiteSpace(Text);
            // Only the bare file name is saved; ImagePath is not written back.
            model.ImageFileName = ImageFileName;

            return model;
        }

        #endregion Setup

        #region Properties

        private string imagePath;
        public string ImagePath
        {
            get { return imagePath; }
            set
            {
                imagePath = value;
                RaisePropertyChanged("ImagePath");
            }
        }

        private string imageFileName;
        public string ImageFileName
        {
            get { return imageFileName; }
            set
            {
                imageFileName = value;
                RaisePropertyChanged("ImageFileName");
            }
        }

        private StatisticalExpressionViewModel expression;
        public StatisticalExpressionViewModel Expression
        {
            get { return expression; }
            set
            {
                expression = value;
                RaisePropertyChanged("Expression");
            }
        }

        private string text;
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                RaisePropertyChanged("Text");
            }
        }

        private ColorPickerViewModel borderBrushPicker;
        public ColorPickerViewModel BorderBrushPicker
        {
            get { return borderBrushPicker; }
            set
            {
                borderBrushPicker = value;
                RaisePropertyChanged("BorderBrushPicker");
            }
        }

        private string background;
        public string Background
        {
            get { return background; }
            set
            {
                background = value;
                RaisePropertyChanged("Background");
            }
        }

        private ColorPickerViewModel backgroundPicker;
        public ColorPickerViewModel BackgroundPicker
        {
           get { return backgroundPicker; }
           set
           {
              backgroundPicker = value;
              RaisePropertyChanged("BackgroundPicker");
           }
        }

        private FontOptionsViewModel fontOptions;
        public FontOptionsViewModel FontOptions
        {
            get { return fontOptions; }
            set
            {
                fontOptions = value;
                RaisePropertyChanged("FontOptions");
            }
        }

        private BorderOptionsViewModel border;
        public BorderOptionsViewModel Border
        {
            get { return border; }
            set
            {
                border = value;
                RaisePropertyChanged("Border");
            }
        }

        #endregion Properties

        #region Commands

        public ICommand ChangeImageCommand
        {
            get
            {
                // Each read of the property builds a new RelayCommand.
                return new RelayCommand(
                    () =>
                    {
                        List<string> chosenFiles = Workflow.Get<IFileDialogs>().ChooseFiles(false, FileDialogHelper.ImageFilter);
                        // If the dialog returns null or an empty list, sourcePath is null and the
                        // command does nothing.
                        string sourcePath = chosenFiles == null ? null : chosenFiles.FirstOrDefault();
                        if (sourcePath == null)
                        {
                            return;
                        }

                        // The target keeps the source's file name but sits in the images folder.
                        // The folder is created first so the copy cannot fail on a missing
                        // directory.
                        String imageFile = FileHelper.GetFilePathInAnotherDir(sourcePath, Directories.Images);
                        DirectoryHelper.CreateIfNotExists(FileHelper.GetDirFromPath(imageFile));
                        try
                        {
                            // Overwrite is true, so an existing image with the same name is
                            // replaced.
                            File.Copy(sourcePath, imageFile, true);
                        }
                        catch (Exception ex)
                        {
                            // On a copy failure the message is shown and the method returns before
                            // ImagePath and ImageFileName change, so the badge keeps its previous
                            // image.
                            System.Windows.MessageBox.Show(ex.Message);
                            return;
                        }

                        ImagePath = imageFile;
                        ImageFileName = FileHelper.GetJustFileName(imageFile);
                    });
            }
        }
      
      public ICommand OpenExpressionHelperCommand
      {
         get { return new RelayCommand(OpenExpressionHelperExecute); }
      }
      
      /// <summary>
      /// Opens the expression-syntax help page through UrlHelper, logging to the main session.
      /// </summary>
      public void OpenExpressionHelperExecute ()
      {
         UrlHelper.OpenUrl(ConfigLanguage.I.Language == ZenreVex.Localization.Language.English ? "http://calsalia.com/Help/Index/ExpressionSyntax" : "http://calsalia.com/Help/Index/ExpressionSyntax",
                 LogSessions.Main);
      }


        #endregion Commands

        /// <summary>
        /// Handles the picker's SelectedColorChanged event (subscribed in the constructor), so the
        /// chosen colour reaches Background and is saved by GetModel.
        /// </summary>
        private void ChangedBackground(string s)
        {
            Background = s;
        }        

    }
}
