/*
 * Finds the first index where one sequence occurs as a contiguous run inside another, or returns
 * -1.
 */
namespace BlankApp.Common
{
    public static class EnumerableExtensions
    {
        public static int IndexOfSequence<TSource>
            (this IEnumerable<TSource> source, IEnumerable<TSource> sequence)
        {
            var sLength = source.Count();
            var seqLength = sequence.Count();
            // A longer sequence makes this bound negative, so the loop never runs.
            for (var i = 0; i <= sLength - seqLength; i++)
            {
                if (source.Skip(i).Take(seqLength)
                    .SequenceEqual(sequence))
                    return i;
            }
            return -1;
        }
    }
}
