using System.Diagnostics.CodeAnalysis;

namespace Facet.Combinatorics
{
    /// <summary>
    /// Indicates the option used when performing a generation operation.
    /// </summary>
    public enum GenerateOption
    {
        /// <summary>
        /// Used to perform operations without repetition.
        /// </summary>
        WithoutRepetition = 0,

        /// <summary>
        /// Used to perform operations with repetition.
        /// </summary>
        WithRepetition = 1
    }
}
