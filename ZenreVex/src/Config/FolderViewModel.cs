/*
 * Wraps one FolderModel for editing. Its Path is copied in by SetModel and written back by
 * GetModel. ChangeCommand opens a directory picker that starts at the current path. If the picker
 * returns null, the path is kept, so cancelling never clears an existing folder.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Common;

namespace ZenreVex.Config
{
	public class FolderViewModel : ViewModelBase<FolderModel>
	{
		private string path;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FolderViewModel(FolderModel model, bool setModel = true, object parent = null) : base(model, setModel, parent)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetModel(FolderModel model)
		{
			this.Path = model.Path;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FolderModel GetModel(FolderModel model)
		{
			model.Path = this.Path;
			return model;
		}

		public string Path
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.path;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.path = value;
				base.RaisePropertyChanged("Path");
			}
		}

		public ICommand ChangeCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// A new command is built on each read. It has no can-execute check, so it is
				// always enabled.
				return new RelayCommand(new Action(this.OnChange));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnChange()
		{
			string text = Workflow.Get<IFileDialogs>().ChooseDirectory(this.Path);
			// Any non-null result replaces the path, including the same folder chosen again.
			if (text != null)
			{
				this.Path = text;
			}
		}
	}
}
