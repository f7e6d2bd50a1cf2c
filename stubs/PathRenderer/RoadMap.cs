// Stand-in for the path-drawing plug-in's road map: nothing is drawn; it keeps every line it is
// given, with the thickness and sorting order set when the line was added.
using System.Collections.Generic;
using UnityEngine;

namespace PathRenderer
{
    public class RoadMap
    {
        public class Line
        {
            public List<Vector3> Points;
            public Material Material;
            public float Thickness;
            public int SortingOrder;
        }

        private readonly List<Line> lines = new List<Line>();

        public float lineThicknes = 1f;
        public int sortingOrder;

        public IList<Line> Lines
        {
            get { return lines.AsReadOnly(); }
        }

        /// <summary>Adds a line through the points (copied, so later changes to the list do not move it).</summary>
        public void AddLine(List<Vector3> points, Material material)
        {
            Line line = new Line();
            line.Points = new List<Vector3>(points);
            line.Material = material;
            line.Thickness = lineThicknes;
            line.SortingOrder = sortingOrder;
            lines.Add(line);
        }
    }
}
