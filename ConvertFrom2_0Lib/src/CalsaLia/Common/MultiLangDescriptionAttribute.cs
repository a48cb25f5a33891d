using System;
using System.Runtime.CompilerServices;

namespace CalsaLia.Common
{
    /// <summary>
    /// Holds an English and a Russian description, plus a prefix for each language's detailed
    /// description.
    /// </summary>
    public class MultiLangDescriptionAttribute : Attribute
    {
        private string _engDes;
        private string _rusDes;
        private string _engDetailedDesPrefix;
        private string _rusDetailedDesPrevix;

        public string EngDes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _engDes; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _engDes = value; }
        }

        public string RusDes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _rusDes; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _rusDes = value; }
        }

        public string EngDetailedDesPrefix
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _engDetailedDesPrefix; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _engDetailedDesPrefix = value; }
        }

        /// <summary>
        /// The "Previx" spelling is part of the public name, and usages refer to it exactly as
        /// written.
        /// </summary>
        public string RusDetailedDesPrevix
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _rusDetailedDesPrevix; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _rusDetailedDesPrevix = value; }
        }
    }
}
