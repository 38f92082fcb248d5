// Stand-in for the maker's Lantedor.VideoAnalytics.ImageProcessing library: SimpleImage<T>, a
// single-channel image of NbX x NbY pixels held row by row in Data (Pitch elements a row), and its
// non-generic base SimpleImageAbstract. A sub-image is a copy of the parent's region that keeps
// the region's origin in FirstX/FirstY; pixels are always indexed from (0, 0).
using System;
using System.Drawing;

namespace Lantedor.VideoAnalytics.ImageProcessing
{
    public abstract class SimpleImageAbstract
    {
        public int NbX { get; protected set; }
        public int NbY { get; protected set; }
        public int FirstX { get; protected set; }
        public int FirstY { get; protected set; }

        public Size Size
        {
            get { return new Size(NbX, NbY); }
        }
    }

    public class SimpleImage<T> : SimpleImageAbstract
    {
        public T[] Data { get; private set; }

        public int Pitch
        {
            get { return NbX; }
        }

        public SimpleImage()
            : this(0, 0)
        {
        }

        public SimpleImage(int width, int height)
        {
            NbX = width;
            NbY = height;
            Data = new T[width * height];
        }

        public SimpleImage(Size size)
            : this(size.Width, size.Height)
        {
        }

        public SimpleImage(SimpleImage<T> image)
            : this(image, 0, 0, image.NbX, image.NbY)
        {
            FirstX = image.FirstX;
            FirstY = image.FirstY;
        }

        public SimpleImage(SimpleImage<T> image, int firstX, int firstY, int width, int height)
            : this(width, height)
        {
            if (firstX < 0 || firstY < 0 || firstX + width > image.NbX || firstY + height > image.NbY)
                throw new ArgumentOutOfRangeException(nameof(width), "The region lies outside the image.");

            FirstX = firstX;
            FirstY = firstY;
            for (int y = 0; y < height; y++)
                Array.Copy(image.Data, (firstY + y) * image.Pitch + firstX, Data, y * Pitch, width);
        }

        public SimpleImage(SimpleImage<T> image, Rectangle rectangle)
            : this(image, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height)
        {
        }

        public T this[int x, int y]
        {
            get { return Data[y * Pitch + x]; }
            set { Data[y * Pitch + x] = value; }
        }

        /// <summary>Gives the image a new size (contents cleared); false when the size is unchanged.</summary>
        public bool UpdateSize(int width, int height)
        {
            if (width == NbX && height == NbY)
                return false;

            NbX = width;
            NbY = height;
            Data = new T[width * height];
            return true;
        }

        /// <summary>Resizes the image and copies the pixels, given row by row.</summary>
        public SimpleImage<T> UpdateImage(int width, int height, T[] pixels)
        {
            UpdateSize(width, height);
            Array.Copy(pixels, Data, width * height);
            return this;
        }
    }
}
