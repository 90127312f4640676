namespace _solrezo.UTILS
{
    /// <summary>
    /// A pair of values read as Height and Width (StringHelper.DamerauLevenshteinDistance sizes its
    /// matrix with it).
    /// </summary>
    public class TupleList<T1, T2>
    {
        public T1 Height { get; }
        public T2 Width { get; }

        public TupleList(T1 height, T2 width)
        {
            Height = height;
            Width = width;
        }
    }
}
