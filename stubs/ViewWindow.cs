// Stand-in for the platform's image display control (namespaces ViewWindow and ViewWindow.Model): a
// picture box that shows a copy of an image and outlines regions on it, and a list of rectangle ROIs.
using HalconDotNet;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ViewWindow.Model;

namespace ViewWindow
{
    public class HWindow_Final : PictureBox
    {
        public ROIController viewWindow = new ROIController();

        public void HobjectToHimage(HImage image)
        {
            Image = new Bitmap(image.bitmap);
        }

        /// <summary>
        /// Outlines the region's rectangles on the image shown.
        /// </summary>
        public void DispObj(HRegion region)
        {
            using (Graphics graphics = Graphics.FromImage(Image))
            {
                foreach (Rectangle rectangle in region.rectangles)
                {
                    graphics.DrawRectangle(Pens.Lime, rectangle.X, rectangle.Y, rectangle.Width - 1, rectangle.Height - 1);
                }
            }
            Invalidate();
        }
    }
}

namespace ViewWindow.Model
{
    [Serializable]
    public class ROI
    {
        public double row1, column1, row2, column2;
    }

    public class ROIController
    {
        public void genRect1(double row1, double column1, double row2, double column2, ref List<ROI> rois)
        {
            rois.Add(new ROI { row1 = row1, column1 = column1, row2 = row2, column2 = column2 });
        }
    }
}
