using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Collections;

namespace Facet.Combinatorics
{
    /// <summary>
    /// A generated collection that enumerates each arrangement as a list. Count is a long because
    /// the number of arrangements can go beyond the int range.
    /// </summary>
    internal interface IMetaCollection<T> : IEnumerable<IList<T>>
    {
        /// <summary>
        /// Gets the count of the number of items in the collection.
        /// </summary>
        long Count { get; }

        /// <summary>
        /// Gets the type of the collection as a <see cref="GenerateOption">GenerateOption</see> enumeration value.
        /// </summary>
        GenerateOption Type { get; }

        /// <summary>
        /// Gets the upper index that was used to construct this instance.
        /// </summary>
        int UpperIndex { get; }

        /// <summary>
        /// Gets the lower index that was used to construct this instance.
        /// </summary>
        int LowerIndex { get; }
    }
}
