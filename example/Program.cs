// Example: does the platform's part for the OCR module and no more. It makes a job with an image output
// (图像采集.图像) read from the file named by the first argument and a regions output (区域.字符) of
// rectangles from the other arguments, each row1,column1,row2,column2; selects the job in the job tree,
// adds the module to it and opens the module's settings window.
using HalconDotNet;
using NotchParm.VisionRun;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZenviNo;

static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        Cthread job = new Cthread { jobName = "作业1" };
        Cthread.L_jobs.Add(job);
        job.outputs["图像采集.图像"] = new HImage(args[0]);
        List<HRegion> regions = new List<HRegion>();
        foreach (string box in args.Skip(1))
        {
            double[] corners = box.Split(',').Select(double.Parse).ToArray();
            regions.Add(new HRegion(corners[0], corners[1], corners[2], corners[3]));
        }
        job.outputs["区域.字符"] = regions;
        UI_Tool.M_instance.jobView.SelectedNode = UI_Tool.M_instance.jobView.Nodes.Add(job.jobName);
        UI_OCR.Instance.ShowModule(new OCR());
        Application.Run(UI_OCR.Instance);
    }
}
