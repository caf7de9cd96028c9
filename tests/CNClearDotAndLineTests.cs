/*
 * Tests run the filter on small bitmaps that the helpers paint white and then mark, and read
 * pixels back to see what was whitened and what was kept. Picture, Fill and AssertFilled set up
 * and check rectangles of pixels. Each test builds its own bitmaps, so the only shared state is
 * the read-only colours. The last two tests check that the three settings round-trip through the
 * pipe-separated text and through binary serialization.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Cylatra.OCR.Filter;
using Xunit;

namespace Cylatra.OCR.Filter.Tests
{
    public class CNClearDotAndLineTests
    {
        /// <summary>
        /// Colours are compared as ARGB integers because Color equality also compares names, so the
        /// named Color.White would not equal the unnamed colour that GetPixel returns.
        /// </summary>
        static readonly int White = Color.White.ToArgb();

        static Bitmap Picture(int width, int height)
        {
            Bitmap bmp = new Bitmap(width, height);
            // A new Bitmap starts fully transparent, so Clear is what makes the canvas white; the
            // using block disposes the Graphics.
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
            }
            return bmp;
        }

        static void Fill(Bitmap bmp, int x, int y, int width, int height, Color color)
        {
            // Rectangles are half-open: Fill(bmp, 1, 1, 8, 1) paints x from 1 to 8 on row 1 only.
            for (int yy = y; yy < y + height; yy++)
            {
                for (int xx = x; xx < x + width; xx++)
                {
                    bmp.SetPixel(xx, yy, color);
                }
            }
        }

        static void AssertFilled(Bitmap bmp, int x, int y, int width, int height, Color color)
        {
            for (int yy = y; yy < y + height; yy++)
            {
                for (int xx = x; xx < x + width; xx++)
                {
                    Assert.Equal(color.ToArgb(), bmp.GetPixel(xx, yy).ToArgb());
                }
            }
        }

        [Fact]
        public void StrayDotGoesAndBlockStays()
        {
            Bitmap bmp = Picture(8, 8);
            bmp.SetPixel(1, 1, Color.Black);
            Fill(bmp, 4, 4, 3, 3, Color.Black);
            // Beside the block, so that only the snap to white can change it.
            bmp.SetPixel(7, 5, Color.FromArgb(250, 245, 242));

            // Assert.Same shows that Run works on the bitmap it is given and returns that same
            // object.
            Bitmap result = new CNClearDotAndLine().Run(bmp);

            Assert.Same(bmp, result);
            // The lone dot at (1, 1) has no dark neighbours, so it is cleared.
            Assert.Equal(White, bmp.GetPixel(1, 1).ToArgb());
            Assert.Equal(White, bmp.GetPixel(7, 5).ToArgb());
            AssertFilled(bmp, 4, 4, 3, 3, Color.Black);
        }

        [Fact]
        public void ThinLineGoesAndThickStrokeStays()
        {
            Bitmap bmp = Picture(12, 12);
            Fill(bmp, 1, 1, 8, 1, Color.Black);
            Fill(bmp, 3, 5, 3, 3, Color.Black);

            new CNClearDotAndLine(3, false, false).Run(bmp);

            // Each pixel of the one-pixel line has at most two dark neighbours, and each end has
            // one, so all of them fall below the threshold of three.
            AssertFilled(bmp, 1, 1, 8, 1, Color.White);
            // Its corners have three dark neighbours, which is not fewer than three.
            AssertFilled(bmp, 3, 5, 3, 3, Color.Black);
        }

        static readonly Color Blue = Color.FromArgb(40, 60, 200);

        // A 3x3 block of one dark colour with another colour in its centre.
        static Bitmap Patch(Color centre)
        {
            Bitmap bmp = Picture(5, 5);
            Fill(bmp, 1, 1, 3, 3, Blue);
            bmp.SetPixel(2, 2, centre);
            return bmp;
        }

        [Fact]
        public void ColourTestWhitensPixelsUnlikeTheirNeighbours()
        {
            Color other = Color.FromArgb(200, 40, 60);
            Color shade = Color.FromArgb(44, 62, 204);

            // The constructor takes NeighbourNum, IsSameColor and Aberration, in the same order as
            // the settings text.
            Bitmap bmp = Patch(other);
            new CNClearDotAndLine(1, false, false).Run(bmp);
            Assert.Equal(other.ToArgb(), bmp.GetPixel(2, 2).ToArgb());

            bmp = Patch(other);
            new CNClearDotAndLine(1, false, true).Run(bmp);
            Assert.Equal(White, bmp.GetPixel(2, 2).ToArgb());

            // The shade differs from Blue by 4, 2 and 4 in its channels; it is kept unless
            // IsSameColor is also on.
            bmp = Patch(shade);
            new CNClearDotAndLine(1, false, true).Run(bmp);
            Assert.Equal(shade.ToArgb(), bmp.GetPixel(2, 2).ToArgb());

            bmp = Patch(shade);
            new CNClearDotAndLine(1, true, true).Run(bmp);
            Assert.Equal(White, bmp.GetPixel(2, 2).ToArgb());
            // A corner of the block has three Blue neighbours, so it stays even with both colour
            // tests on.
            Assert.Equal(Blue.ToArgb(), bmp.GetPixel(1, 1).ToArgb());

            // Black has zero channels, and it still matches itself.
            bmp = Picture(5, 5);
            Fill(bmp, 1, 1, 3, 3, Color.Black);
            new CNClearDotAndLine(1, false, true).Run(bmp);
            AssertFilled(bmp, 1, 1, 3, 3, Color.Black);
        }

        [Fact]
        public void SettingsAsText()
        {
            string text = new CNClearDotAndLine(3, false, true).WriteValue();
            CNClearDotAndLine filter = new CNClearDotAndLine(1, true, false);
            filter.ReadValue(text);
            Assert.Equal(3, filter.NeighbourNum);
            Assert.False(filter.IsSameColor);
            Assert.True(filter.Aberration);

            // Text with only two fields leaves all three settings as the earlier text set them.
            filter.ReadValue("5|False");
            Assert.Equal(text, filter.WriteValue());

            // A first field that is not a number throws FormatException.
            Assert.Throws<FormatException>(() => filter.ReadValue("x|False|False"));
        }

        [Fact]
        public void SurvivesBinarySerialization()
        {
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream stream = new MemoryStream();
            formatter.Serialize(stream, new CNClearDotAndLine(4, true, false));
            // The stream must be rewound before Deserialize, or reading would start at its end.
            stream.Position = 0;

            // The copy is read back as the base type, and WriteValue still gives all three
            // restored settings.
            ClearNoise copy = (ClearNoise)formatter.Deserialize(stream);

            Assert.Equal("4|True|False", copy.WriteValue());
        }
    }
}
