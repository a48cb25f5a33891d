/*
 * Declares FlagHelpers in the JalriVo namespace as a class without members.
 */
using JalriVo.Common;

namespace JalriVo {
    public class FlagHelpers {
    }
}
