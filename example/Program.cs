using System;
using System.Drawing;
using System.Drawing.Imaging;
using Cylatra.OCR.Filter;

namespace Cylatra.OCR.Filter.Example
{
    /// <summary>
    /// Cleans one picture: Example.exe input output [NeighbourNum|IsSameColor|Aberration]
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: Example.exe input-image output.png [NeighbourNum|IsSameColor|Aberration]");
                return 1;
            }
            CNClearDotAndLine filter = new CNClearDotAndLine();
            if (args.Length > 2)
            {
                filter.ReadValue(args[2]);
            }
            // A copy, so that a palette image becomes one that SetPixel can write.
            Bitmap bmp = new Bitmap(Image.FromFile(args[0]));
            filter.Run(bmp).Save(args[1], ImageFormat.Png);
            Console.WriteLine(filter.ToString() + " " + filter.WriteValue());
            return 0;
        }
    }
}
