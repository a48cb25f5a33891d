/*
 * Editing view model for ConfigStatsBuilding that adds nothing to its base class; the constructor
 * passes all its arguments through.
 */
using System;
using ZenreVex.Common;
using Common;
using ZenreVex.Localization;


namespace ZenreVex.Config
{
   public class ConfigStatsBuildingViewModel : SingleFileObjectViewModel<ConfigStatsBuilding>
   {
       public ConfigStatsBuildingViewModel(ConfigStatsBuilding model, Action afterApply = null, Common.UndoRedo.Zenmenia.UndoRedoManager undoRedoManager = null) : base(model, afterApply, undoRedoManager)
       {

       }
   }
}
