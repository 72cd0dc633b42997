/*
 * Xiaolin Wu's colour quantiser. Colours are counted in a 32x32x32 histogram (five bits a channel,
 * as the console stores them) together with their channel sums and squared sums. The colour cube is
 * then cut again and again, each time splitting the box of largest variance where the cut reduces
 * the variance most; each box left gives one palette colour, the mean of its colours.
 */
using System.Collections.Generic;
using System.Drawing;

namespace MarioKartToolbox.GFX
{
    public class XiaolinWuPalletizer
    {
        /// <summary>Histogram side: channel cells 1-32, and a zero border at 0 for the prefix sums.</summary>
        const int Side = 33;

        double[] _weight, _red, _green, _blue, _squares;

        class Box
        {
            public int[] Low = new int[3], High = {32, 32, 32};

            public int Cells => (High[0] - Low[0]) * (High[1] - Low[1]) * (High[2] - Low[2]);

            public Box Copy() => new Box {Low = (int[]) Low.Clone(), High = (int[]) High.Clone()};
        }

        static int Index(int r, int g, int b) => (r * Side + g) * Side + b;

        /// <summary>Starts an empty histogram; call it before adding colours.</summary>
        public void Prepare()
        {
            int cells = Side * Side * Side;
            _weight = new double[cells];
            _red = new double[cells];
            _green = new double[cells];
            _blue = new double[cells];
            _squares = new double[cells];
        }

        public void AddColor(Color color)
        {
            int i = Index((color.R >> 3) + 1, (color.G >> 3) + 1, (color.B >> 3) + 1);
            _weight[i]++;
            _red[i] += color.R;
            _green[i] += color.G;
            _blue[i] += color.B;
            _squares[i] += color.R * color.R + color.G * color.G + color.B * color.B;
        }

        /// <summary>
        /// At most max colours for the colours added (fewer when fewer are enough, none when none
        /// were added). Call it once, after the colours are added.
        /// </summary>
        public IEnumerable<Color> GetPalette(int max)
        {
            foreach (double[] moment in new[] {_weight, _red, _green, _blue, _squares})
                Accumulate(moment);

            var boxes = new List<Box> {new Box()};
            var variances = new List<double> {0};
            int next = 0;
            while (boxes.Count < max)
            {
                Box box = boxes[next];
                if (Cut(box, out Box other))
                {
                    boxes.Add(other);
                    variances[next] = box.Cells > 1 ? Variance(box) : 0;
                    variances.Add(other.Cells > 1 ? Variance(other) : 0);
                }
                else
                {
                    variances[next] = 0;
                }
                next = 0;
                for (int i = 1; i < variances.Count; i++)
                    if (variances[i] > variances[next])
                        next = i;
                if (variances[next] <= 0)
                    break;
            }

            var palette = new List<Color>();
            foreach (Box box in boxes)
            {
                double weight = Volume(box, _weight);
                if (weight > 0)
                    palette.Add(Color.FromArgb((int) (Volume(box, _red) / weight + 0.5), (int) (Volume(box, _green) / weight + 0.5), (int) (Volume(box, _blue) / weight + 0.5)));
            }
            return palette;
        }

        /// <summary>Turns the counts into sums over every cell at or below each index.</summary>
        static void Accumulate(double[] m)
        {
            for (int r = 1; r < Side; r++)
                for (int g = 1; g < Side; g++)
                    for (int b = 1; b < Side; b++)
                        m[Index(r, g, b)] += m[Index(r, g, b - 1)];
            for (int r = 1; r < Side; r++)
                for (int g = 1; g < Side; g++)
                    for (int b = 1; b < Side; b++)
                        m[Index(r, g, b)] += m[Index(r, g - 1, b)];
            for (int r = 1; r < Side; r++)
                for (int g = 1; g < Side; g++)
                    for (int b = 1; b < Side; b++)
                        m[Index(r, g, b)] += m[Index(r - 1, g, b)];
        }

        /// <summary>The sum of a moment over the box's cells, from the prefix sums.</summary>
        static double Volume(Box box, double[] m)
        {
            int r0 = box.Low[0], r1 = box.High[0], g0 = box.Low[1], g1 = box.High[1], b0 = box.Low[2], b1 = box.High[2];
            return m[Index(r1, g1, b1)] - m[Index(r1, g1, b0)] - m[Index(r1, g0, b1)] + m[Index(r1, g0, b0)]
                 - m[Index(r0, g1, b1)] + m[Index(r0, g1, b0)] + m[Index(r0, g0, b1)] - m[Index(r0, g0, b0)];
        }

        double Variance(Box box)
        {
            double r = Volume(box, _red), g = Volume(box, _green), b = Volume(box, _blue);
            return Volume(box, _squares) - (r * r + g * g + b * b) / Volume(box, _weight);
        }

        /// <summary>
        /// Splits box along the channel and plane that leave the two halves the largest sum of
        /// squared mean sums over weight (the least variance). False when no plane has colours on
        /// both sides.
        /// </summary>
        bool Cut(Box box, out Box other)
        {
            double weight = Volume(box, _weight), red = Volume(box, _red), green = Volume(box, _green), blue = Volume(box, _blue);
            double bestScore = 0;
            int bestChannel = -1, bestPlane = -1;
            for (int channel = 0; channel < 3; channel++)
            {
                Box half = box.Copy();
                for (int plane = box.Low[channel] + 1; plane < box.High[channel]; plane++)
                {
                    half.High[channel] = plane;
                    double w = Volume(half, _weight);
                    if (w == 0 || w == weight)
                        continue;
                    double r = Volume(half, _red), g = Volume(half, _green), b = Volume(half, _blue);
                    double score = (r * r + g * g + b * b) / w
                                 + ((red - r) * (red - r) + (green - g) * (green - g) + (blue - b) * (blue - b)) / (weight - w);
                    if (score > bestScore)
                    {
                        bestScore = score;
                        bestChannel = channel;
                        bestPlane = plane;
                    }
                }
            }
            other = null;
            if (bestChannel < 0)
                return false;
            other = box.Copy();
            other.Low[bestChannel] = bestPlane;
            box.High[bestChannel] = bestPlane;
            return true;
        }
    }
}
