using System;

namespace ZenreVex.Database
{
    /// <summary>
    /// The kinds of database a database dialog offers: this program's own and other trackers'.
    /// </summary>
    [Flags]
    public enum DatabaseTypes
    {
        H2N3 = 1,
        HM1 = 2,
        HM2 = 4,
        PT4 = 8
    }
}
