/*
 * A mutable pair of X and Y coordinates, copied by value.
 */
namespace update.Lib.Contracts
{
    public struct Point2D
    {
        public double X { get; set; }

        public double Y { get; set; }
    }
}
