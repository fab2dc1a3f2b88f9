// Stand-in for Vectrosity's VectorLine: keeps the line's points; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType
    {
        Points
    }

    public class VectorLine
    {
        public VectorLine(string name, List<Vector2> points, Texture texture, float width, LineType lineType)
        {
            points2 = points;
        }

        public List<Vector2> points2;

        public Color color;

        // Puts `segments` points on a circle, from `index` on (a line of points: none repeats the first).
        public void MakeCircle(Vector2 origin, float radius, int segments, int index)
        {
            int count = segments;
            while (points2.Count < index + count)
            {
                points2.Add(Vector2.zero);
            }
            for (int i = 0; i < count; i++)
            {
                double angle = 2 * Math.PI * i / segments;
                points2[index + i] = new Vector2(origin.x + radius * (float)Math.Sin(angle), origin.y + radius * (float)Math.Cos(angle));
            }
        }

        public void Draw()
        {
        }

        public static void Destroy(ref VectorLine line) => line = null;
    }
}
