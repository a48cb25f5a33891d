/*
 * A protobuf-serialized set of hand ids tied to a filter id. It can build a SQL query that selects
 * those hands' history rows, and it displays as its name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class HandsSet
    {
        [ProtoMember(1)] public int Id;
        [ProtoMember(2)] public string Name;
        [ProtoMember(3)] public int FilterId;
        [ProtoMember(4)] public List<int> HandsIds;
        [ProtoMember(5)] public string ProgressDescription;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return Name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetHandsQuery()
        {
            StringBuilder query = new StringBuilder("SELECT hh_id, room_id, hh FROM handhistory WHERE hh_id in (");
            // A comma follows every id except the last, so ids 5 and 9 give "in (5,9)", and an
            // empty list leaves "in ()".
            for (var i = 0; i < HandsIds.Count; i++)
                query.Append(HandsIds[i] + (i == HandsIds.Count - 1 ? "" : ","));
            query.Append(")");

            return query.ToString();
        }
    }
}
