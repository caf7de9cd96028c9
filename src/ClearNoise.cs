using System;
using System.Drawing;

namespace Cylatra.OCR.Filter
{
    /// <summary>
    /// 去噪声滤镜基类
    /// </summary>
 [Serializable()]
 public abstract class ClearNoise
    {
        /// <summary>
        /// The bitmap that Run hands to the filter, which works on it in place.
        /// </summary>
        protected Bitmap bmpobj;

        public abstract Bitmap Run(Bitmap bmp);

        /// <summary>
        /// A fixed name that identifies the filter.
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Restores the settings from the text that WriteValue gives.
        /// </summary>
        public abstract void ReadValue(string valuestr);

        public abstract string WriteValue();
    }
}
