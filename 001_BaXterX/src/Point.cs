namespace BaXterX
{
    /// <summary>
    /// Class that represents a single ink point on a Stroke
    /// This class defines it as a set X, Y, W, and Ink Color
    /// </summary>
    public class Point
    {
        public Point(string x, string y, string w, string ink_color)
        {
            this.x = x;
            this.y = y;
            this.w = w;
            this.ink_color = ink_color;
        }

        /// <summary>
        /// Class constructor that accepts a String representation of the point.
        /// Eg. 3871,8525,0,00000000
        /// </summary>
        /// <param name="point_string"></param>
        public Point(string point_string)
        {
            // Needs at least four comma-separated fields, otherwise indexing throws
            // IndexOutOfRangeException; fields beyond the fourth are ignored.
            var point = point_string.Split(',');
            x = point[0];
            y = point[1];
            w = point[2];
            ink_color = point[3];
        }

        /// <summary>
        /// Converts the point to a String representation
        /// Eg. 3871,8525,0,00000000,
        /// </summary>
        /// <returns></returns>
        public string toString()
        {
            // Ends with ',', so splitting the output gives an empty fifth field, which the string
            // constructor ignores.
            return "" + x + "," + y + "," + w + "," + ink_color + ",";
        }


        /// <summary>
        /// Values are stored as text as given, with no numeric parsing or range checks.
        /// </summary>
        public string x;
        public string y;
        public string w;
        public string ink_color;
    }
}
