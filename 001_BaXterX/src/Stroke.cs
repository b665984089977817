using System.Collections.Generic;

namespace BaXterX
{
    /// <summary>
    /// Class that describes a single ink stroke.
    /// This class defines the stroke as a list of points, which
    /// in turn the class Point defines.
    /// </summary>
    public class Stroke
    {
        /// <summary>
        /// Keeps the caller's list itself, so later changes to that list show up in this stroke.
        /// </summary>
        public Stroke(List<Point> points)
        {
            this.points = points;
        }

        /// <summary>
        /// Class constructor that accepts a String representation of the stroke.
        /// Eg. 3871,8525,0;97,8512,496524;3867,8564,496747;3869,8599,497421;3877,8625,497460;3885,8628,496474;3893,8619,495763;4086,8514,496081;4107,8494,496208;4133,8470,496528;4160,8428,497116;4200,8395,495818
        /// </summary>
        /// <param name="stroke_string"></param>
        public Stroke(string stroke_string)
        {
            points = new List<Point>();

            // Points are separated by ';'; a piece with no comma, such as the empty piece after a
            // trailing ';', is skipped.
            foreach (var each_point in stroke_string.Split(';'))
            {
                if (each_point.Contains(","))
                {
                    this.points.Add(new Point(each_point));
                }
            }
        }

        /// <summary>
        /// Converts the stroke's points to a String representation
        /// Eg. 3871,8525,0;97,8512,496524;3867,8564,496747;3869,8599,497421;3877,8625,497460;3885,8628,496474;3893,8619,495763;4086,8514,496081;4107,8494,496208;4133,8470,496528;4160,8428,497116;4200,8395,495818
        /// </summary>
        /// <returns></returns>
        public string toString()
        {
            // Every point, including the last, is followed by ';', so "a;b;" comes out for two
            // points; the string constructor accepts this because the empty last piece is dropped.
            var stroke_string = "";
            foreach(var point in points)
            {
                stroke_string += point.toString();
                stroke_string += ";";
            }
            return stroke_string;
        }

        /// <summary>
        /// Public and mutable; an empty list gives an empty string.
        /// </summary>
        public List<Point> points;
    }
}
