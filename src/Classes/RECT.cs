/*
 * Integer rectangle stored as its left, top, right and bottom edges.
 */
namespace Note_Carrier.Classes
{
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}
