/*
 * A folder list whose add action asks for a directory with no starting folder. A null result from
 * the picker adds nothing. Otherwise one new folder entry holding the chosen path is appended
 * through AddItem.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Config
{
	public class FoldersListViewModel : ListViewModel<FolderModel, FolderViewModel>
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FoldersListViewModel(List<FolderModel> model, UndoRedoManager undoRedoManager) : base(model, undoRedoManager)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnAddNewItemExecute()
		{
			string text = Workflow.Get<IFileDialogs>().ChooseDirectory(null);
			if (text == null)
			{
				return;
			}
			// No duplicate check. Choosing the same directory twice adds two entries with the same
			// path.
			this.AddItem(new FolderViewModel(new FolderModel { Path = text }, true, null));
		}
	}
}
