using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CalsaLia.Statistics.UserOptions.Entities.Macros;

namespace CalsaLia.Statistics.UserOptions
{
    /// <summary>
    /// Serializable root that holds the note macros and their groups.
    /// </summary>
    [Serializable]
    public class ConfigNoteMacros
    {
        public List<NoteMacro> Macros;
        public List<NoteMacroGroup> MacroGroups;
    }

    [Serializable]
    public class NoteMacro
    {
        public string Text;
        public string DefaultNoteGroup;
        /// <summary>
        /// Refers to a macro group by its Id.
        /// </summary>
        public Guid MacroGroupId;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoteMacro()
        {

        }
    }
}
