// Stand-in for the HALCON image library (HalconDotNet), which no registry serves: only the members the
// OCR module calls, doing the work with System.Drawing. HOCRMlp classifies by the nearest 5 x 7 glyph of
// the stand-in's own plain-text classifier file instead of a trained network.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace HalconDotNet
{
    public class HObject
    {
    }

    public class HImage : HObject
    {
        internal Bitmap bitmap;

        public HImage()
        {
        }

        /// <summary>
        /// Reads an image file.
        /// </summary>
        public HImage(string fileName)
        {
            using (FileStream stream = File.OpenRead(fileName))
            using (Bitmap read = new Bitmap(stream))
            {
                bitmap = new Bitmap(read);
            }
        }
    }

    /// <summary>
    /// A region made of rectangles.
    /// </summary>
    public class HRegion : HObject
    {
        internal List<Rectangle> rectangles = new List<Rectangle>();

        public HRegion()
        {
        }

        public HRegion(double row1, double column1, double row2, double column2)
        {
            rectangles.Add(Rectangle.FromLTRB((int)column1, (int)row1, (int)column2 + 1, (int)row2 + 1));
        }

        public HRegion ConcatObj(HRegion region)
        {
            HRegion both = new HRegion();
            both.rectangles.AddRange(rectangles);
            both.rectangles.AddRange(region.rectangles);
            return both;
        }

        /// <summary>
        /// The reading order the module asks for ("character", "true", "row"): rectangles whose rows
        /// overlap form a line; lines top to bottom, each line left to right.
        /// </summary>
        public HRegion SortRegion(string sortMode, string order, string rowOrColumn)
        {
            HRegion sorted = new HRegion();
            List<Rectangle> line = new List<Rectangle>();
            foreach (Rectangle rectangle in rectangles.OrderBy(r => r.Top))
            {
                if (line.Count > 0 && rectangle.Top >= line.Max(r => r.Bottom))
                {
                    sorted.rectangles.AddRange(line.OrderBy(r => r.Left));
                    line.Clear();
                }
                line.Add(rectangle);
            }
            sorted.rectangles.AddRange(line.OrderBy(r => r.Left));
            return sorted;
        }
    }

    public class HTuple
    {
        internal object[] values;

        public HTuple()
        {
            values = new object[0];
        }

        internal HTuple(object[] values)
        {
            this.values = values;
        }

        public int TupleLength()
        {
            return values.Length;
        }

        public HTuple TupleSelect(int index)
        {
            return new HTuple(new object[] { values[index] });
        }

        public override string ToString()
        {
            return string.Join(",", values);
        }
    }

    [Serializable]
    public class HOCRMlp
    {
        private const int Columns = 5, Rows = 7;
        private List<string> classes = new List<string>();
        private List<bool[]> glyphs = new List<bool[]>();

        /// <summary>
        /// Reads a class a line: its name, then the glyph's rows of '#' (ink) and '.' (ground).
        /// </summary>
        public void ReadOcrClassMlp(string fileName)
        {
            classes.Clear();
            glyphs.Clear();
            foreach (string line in File.ReadAllLines(fileName))
            {
                string[] parts = line.Split(' ');
                classes.Add(parts[0]);
                glyphs.Add(string.Concat(parts.Skip(1)).Select(c => c == '#').ToArray());
            }
        }

        /// <summary>
        /// Classifies each rectangle of the region in order by its closest glyph; the confidence is
        /// one less the mean squared difference between the sampled cells and the glyph.
        /// </summary>
        public HTuple DoOcrMultiClassMlp(HRegion character, HImage image, out HTuple confidence)
        {
            object[] names = new object[character.rectangles.Count];
            object[] scores = new object[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                double[] ink = Sample(image.bitmap, character.rectangles[i]);
                double best = double.MaxValue;
                for (int c = 0; c < classes.Count; c++)
                {
                    double distance = 0;
                    for (int k = 0; k < ink.Length; k++)
                    {
                        distance += Math.Pow(ink[k] - (glyphs[c][k] ? 1 : 0), 2);
                    }
                    if (distance < best)
                    {
                        best = distance;
                        names[i] = classes[c];
                    }
                }
                scores[i] = 1 - best / ink.Length;
            }
            confidence = new HTuple(scores);
            return new HTuple(names);
        }

        /// <summary>
        /// The share of dark pixels (dark characters on a light ground) in each cell of the rectangle.
        /// </summary>
        private static double[] Sample(Bitmap bitmap, Rectangle rectangle)
        {
            double[] ink = new double[Columns * Rows];
            int[] count = new int[ink.Length];
            for (int y = rectangle.Top; y < rectangle.Bottom; y++)
            {
                for (int x = rectangle.Left; x < rectangle.Right; x++)
                {
                    int cell = (y - rectangle.Top) * Rows / rectangle.Height * Columns + (x - rectangle.Left) * Columns / rectangle.Width;
                    count[cell]++;
                    if (bitmap.GetPixel(x, y).GetBrightness() < 0.5f)
                    {
                        ink[cell]++;
                    }
                }
            }
            for (int k = 0; k < ink.Length; k++)
            {
                ink[k] /= Math.Max(count[k], 1);
            }
            return ink;
        }
    }
}
