/*
 * Declares a class with no members in the ZenreVex.Common namespace.
 */
using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.Common
{
    public class Selectable
    {
    }
}
