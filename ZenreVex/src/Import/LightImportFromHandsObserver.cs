/*
 * Reports progress for an import whose total hand count is known in advance. It turns the
 * processed count into a percentage and a localized status line. HandsProcessedCount,
 * DuplicatesCount, Speed and IsCompleted come from the base observer, and HandsToImportCount must
 * be set before the percentage and the "done/total" text can apply.
 */
using Common;
using ZenreVex.Properties;

namespace ZenreVex.Import
{
    public class LightImportFromHandsObserver : LightImportObserver
    {
        /// <summary>
        /// Stays zero until set; zero or less makes progress fall back to the completion flag.
        /// </summary>
        private int handsToImportCount;
        public int HandsToImportCount
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return handsToImportCount;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                handsToImportCount = value;
            }
        }

        public override double ProgressPercents
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Guards against division by zero. For example, 250 processed of 1000 gives 25.0.
                if (this.HandsToImportCount > 0)
                {
                    return (double)this.HandsProcessedCount * 100.0 / (double)this.HandsToImportCount;
                }
                return this.IsCompleted ? 100d : 0;
            }
        }

        public override string ProgressDetails
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                string text = "";
                // The duplicates suffix starts with ", " and is added only when at least one
                // duplicate was found.
                if (this.DuplicatesCount > 0)
                {
                    text = ", " + this.DuplicatesCount + " " + MainWindow.Duplicates;
                }
                if (this.HandsToImportCount > 0)
                {
                    // Index {2}, the duplicates suffix, is placed last so it trails the speed,
                    // which is rounded to whole hands per second.
                    return string.Format("{0}/{1} {3}, {4} {5}{2}", new object[]
                    {
                        this.HandsProcessedCount,
                        this.HandsToImportCount,
                        text,
                        MainWindow.Hands,
                        this.Speed.Rounded(0),
                        MainWindow.HandsPerSecond
                    });
                }
                // Without a known total, only the processed count and speed are shown.
                return string.Format("{0} {2},{3} {4}{1}", new object[]
                {
                    this.HandsProcessedCount,
                    text,
                    MainWindow.Hands,
                    this.Speed.Rounded(0),
                    MainWindow.HandsPerSecond
                });
            }
        }
    }
}
