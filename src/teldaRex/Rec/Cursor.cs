namespace teldaRex.Rec
{
    /// <summary>
    /// A read position shared by the fields of a record while they are read from one payload.
    /// </summary>
    public class Cursor
    {
        public int Idx { get; set; }

        public Cursor(int idx)
        {
            Idx = idx;
        }
    }
}
