/*
 * The tests drive the module through a job whose outputs dictionary holds the image and the list
 * of character regions. Each run publishes outputs under "字符识别." and a summary string in
 * ResultsDic. xUnit builds a fresh instance for each test. The static job list, the job tree
 * selection and the shared settings window carry over between tests.
 */
using HalconDotNet;
using NotchParm;
using NotchParm.VisionRun;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;
using ZenviNo;

/// <summary>
/// Each test sets up what the platform would: a job with an image of AB123 and its character regions
/// (handed over out of order), selected in the job tree, and the module added to it.
/// </summary>
public class OCRTests
{
    /// <summary>
    /// The GUID gives every test its own job in the static L_jobs. FindJobByName returns the first
    /// match, so a reused name would reach an earlier test's job.
    /// </summary>
    private readonly Cthread job = new Cthread { jobName = Guid.NewGuid().ToString() };
    private readonly OCR ocr;

    public OCRTests()
    {
        Cthread.L_jobs.Add(job);
        // AB123.png has to sit next to the test assembly.
        job.outputs["图像采集.图像"] = new HImage(Path.Combine(Configuration.Systempath, "AB123.png"));
        // Each region is row1, column1, row2, column2. The left columns 58, 110, 6, 84, 32 sort to
        // 6, 32, 58, 84, 110, which reads A, B, 1, 2, 3. The tops 5 to 7 all lie above the bottoms
        // near 33, so the rows overlap and form one line.
        job.outputs["区域.字符"] = new List<HRegion>
        {
            new HRegion(5, 58, 32, 77), new HRegion(7, 110, 34, 129), new HRegion(6, 6, 33, 25),
            new HRegion(6, 84, 33, 103), new HRegion(7, 32, 34, 51)
        };
        // This must come before new OCR(). ToolBase's field initializer reads SelectedNode.Text to
        // bind the module to this job.
        UI_Tool.M_instance.jobView.SelectedNode = UI_Tool.M_instance.jobView.Nodes.Add(job.jobName);
        ocr = new OCR();
        ocr.Linkstring0 = "区域.字符";
    }

    [Fact]
    public void AddingTheModuleLinksTheImageAndTheDefaultRectangle()
    {
        // The image link is filled when the module is created. This job has one HImage output, so
        // that output is the link.
        Assert.Equal("图像采集.图像", ocr.Linkstring1);
        Assert.Equal(new[] { 50.0, 50, 400, 400 }, new[] { ocr.L_regions[0].row1, ocr.L_regions[0].column1, ocr.L_regions[0].row2, ocr.L_regions[0].column2 });
    }

    [Fact]
    public void CountCheckComparesTheRegionsWithNum()
    {
        ocr.bNumCheck = true;
        ocr.Num = 4;
        Assert.False(ocr.ExeModule());
        // Five regions against Num 4 fail the run, and the count output carries red. With Num 5,
        // the output carries green.
        Assert.Equal("100;0;red;20;字符数量：5", job.outputs["字符识别.字符数量"]);
        // The summary is the status, then the count while the count check is on, then the read
        // text, which is empty here because reading is off.
        Assert.Equal("NG,5,", job.ResultsDic["字符识别"][0].str);
        ocr.Num = 5;
        Assert.True(ocr.ExeModule());
        Assert.Equal("100;0;green;20;字符数量：5", job.outputs["字符识别.字符数量"]);
    }

    [Fact]
    public void ReadsTheCharactersInReadingOrder()
    {
        ocr.bOCRCheck = true;
        Assert.True(ocr.ExeModule());
        Assert.Equal("AB123", job.outputs["字符识别.字符"]);
        Assert.Equal("OK,AB123", job.ResultsDic["字符识别"][0].str);
        ocr.bNumCheck = true;
        ocr.Num = 5;
        ocr.ExeModule();
        Assert.Equal("OK,5,AB123", job.ResultsDic["字符识别"][0].str);
    }

    [Fact]
    public void BothChecksOffPasses()
    {
        Assert.True(ocr.ExeModule());
        Assert.Equal(true, job.outputs["字符识别.模块运行状态"]);
    }

    [Fact]
    public void FailuresAreReported()
    {
        // A missing regions link is reported and fails the run; with no regions, reading is skipped.
        ocr.Linkstring0 = "区域.无";
        ocr.bOCRCheck = true;
        Assert.False(ocr.ExeModule());
        Assert.Equal("获取对象失败", UI_Out.M_instance.listBox1.Items[UI_Out.M_instance.listBox1.Items.Count - 1]);
        // The status is followed only by the empty text.
        Assert.Equal("NG,", job.ResultsDic["字符识别"][0].str);
        // As when the job had no image output: reading regions without an image fails the run.
        ocr.Linkstring0 = "区域.字符";
        ocr.Linkstring1 = null;
        // Both fields are cleared because the module holds the image in inputImage as well as by
        // its link.
        ocr.inputImage = null;
        Assert.False(ocr.ExeModule());
        Assert.Equal(false, job.outputs["字符识别.模块运行状态"]);
    }

    [Fact]
    public void AReloadedModuleReadsTheSameText()
    {
        ocr.bOCRCheck = true;
        BinaryFormatter formatter = new BinaryFormatter();
        MemoryStream stream = new MemoryStream();
        // The module graph must be serializable. The private job name travels with it, so the copy
        // publishes to the same job.
        formatter.Serialize(stream, ocr);
        stream.Position = 0;
        Assert.True(((OCR)formatter.Deserialize(stream)).ExeModule());
        Assert.Equal("AB123", job.outputs["字符识别.字符"]);
    }

    [Fact]
    public void TheSettingsWindowShowsAndWritesBackTheSettings()
    {
        ocr.bNumCheck = true;
        ocr.Num = 5;
        UI_OCR window = UI_OCR.Instance;
        window.ShowModule(ocr);
        Assert.True(window.cRadioBox4.Checked);
        Assert.Equal(5, window.cNumericUpDown1.Value);
        // OK copies every control back, so the region box is set here to keep Linkstring0 on the
        // regions.
        window.linkControls2.Text = "区域.字符";
        window.cRadioBox3.Checked = true;
        window.button1.PerformClick();
        Assert.True(ocr.bOCRCheck);
        Assert.Equal("区域.字符", ocr.Linkstring0);
        Assert.Equal("字符数量为5 字符:AB123", window.lbResult.Text);
    }
}
