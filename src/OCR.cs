/*
 * Runs a character-check step in a vision job. It pulls an image and a list of character regions
 * from the linked outputs of earlier tools. It can check that the region count equals Num, and it
 * can read the regions with a HALCON MLP OCR classifier. ExeModule drives each run through
 * Getimage, writes display strings, the recognized text and a run-status flag as output params,
 * and stores a one-line summary in the job's ResultsDic under the module's name. The constructor
 * needs a job node selected in the tool tree and the UI_OCR form, which several methods also
 * update while it is visible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

using HalconDotNet;
using NotchParm;
using NotchParm.VisionRun;
using ViewWindow.Model;
using Kintai.VisionCore.Metrology;

namespace ZenviNo
{
    [Serializable]
    [Category("模块列表")]
    [DisplayName("字符识别")]
    public class OCR : ToolBase
    {

        /// <summary>
        /// A field marked NonSerialized comes back null after deserialization; job is fetched again
        /// in Getimage, ResultsList and commonResult in ExeModule, and several others in
        /// OnDeserialized.
        /// </summary>
        [NonSerialized]
        HImage searchRegionImage = null;
        [NonSerialized]
        internal HImage inputImage = null;
        [NonSerialized]
        private Cthread job = null;
        [NonSerialized]
        private HRegion SehRegion = null;

        /// <summary>
        /// These turn on the count check and the OCR check; when both are false, ExeModule only
        /// reports a passing status.
        /// </summary>
        internal bool bNumCheck = false;
        internal bool bOCRCheck = false;
        /// <summary>
        /// Number of character regions the count check expects; any other count makes the run NG.
        /// </summary>
        internal int Num = 1;

        /// <summary>
        /// Only shown in textBox1 by LoadFrom.
        /// </summary>
        internal string checkOcr = "";

        /// <summary>
        /// MLP OCR classifier; the constructor loads a font file into it, and OnDeserialized loads
        /// one if it came back null.
        /// </summary>
        internal HOCRMlp ocrHandle = new HOCRMlp();

        List<XYU> result = new List<XYU>();
        /// <summary>
        /// Link names of an upstream region-list output (Linkstring0) and image output
        /// (Linkstring1); in Getimage a null link leaves the matching field as it was.
        /// </summary>
        internal string Linkstring1 = null;
        internal string Linkstring0 = null;
        internal int lineWidth = 1;
        internal SortMode sortMode = SortMode.dark;
        internal bool displaySearchRegion = true;
        internal bool displayCross = true;
        internal bool displayOutCircle = false;
        [NonSerialized]
        internal HObject outputRegion = new HObject();
        [NonSerialized]
        internal HObject inputSearchRegion = new HObject();
        internal bool displayRegion = true;
        internal int minThreshold = 1;
        internal int maxThreshold = 254;
        internal string Method = "max_separability";
        internal string Lighdark = "dark";

        private object obj = new object();

        internal FillMode regionDrawMode = FillMode.Margin;
        internal int spanPixelNum = 100;
        internal FillMode outCircleDrawMode = FillMode.Margin;
        internal List<ROI> L_regions = new List<ROI>();
        internal RegionType searchRegionType = RegionType.矩形;
        internal Threshtype searchThreshtype = Threshtype.threshold;
        internal List<SelectItem> L_select = new List<SelectItem>();
        internal List<ItemType> L_prePorcessing = new List<ItemType>();
        [NonSerialized]
        internal List<HRegion> listregion = new List<HRegion>();
        [NonSerialized]
        HRegion resultRegion = new HRegion();
        internal List<XYU> L_result0 = new List<XYU>();
        internal XYU L_result1 = new XYU();
        internal XYU point1 = new XYU();
        internal List<XYU> templatePose = new List<XYU>();

        [NonSerialized]
        private CommonResult commonResult = new CommonResult();
        [NonSerialized]
        private List<CommonResult> ResultsList = new List<CommonResult>();

        public OCR ()
        {
            // Takes the image link from the job selected in the tool tree, so construction needs a
            // selected node naming an existing job; the link is shown in the UI and fetched at
            // once.
            Linkstring1 = Cthread.FindJobByName(UI_Tool.M_instance.jobView.SelectedNode.Text).GetoneImage();
            UI_OCR.Instance.linkControls1.Text = Linkstring1;
            Getimage();
            // Adds a default rectangle ROI to L_regions through the view window.
            UI_OCR.Instance.hWindow_Final1.viewWindow.genRect1(50, 50, 400, 400, ref L_regions);
            ocrHandle.ReadOcrClassMlp(Configuration.Systempath + @"\Config\ocr\Industrial_Rej.omc");
        }

        internal ItemType FindItemByName(string itemName)
        {
            // Linear search of L_prePorcessing by itemName; with duplicate names the first match
            // wins, and null comes back when nothing matches.
            for (int i = 0; i < L_prePorcessing.Count; i++)
            {
                if (L_prePorcessing[i].itemName == itemName)
                {
                    return L_prePorcessing[i];
                }
            }
            return null;
        }

        internal void LoadFrom()
        {
            // Pushes the saved settings into the UI_OCR controls; a Num outside the
            // NumericUpDown's Minimum to Maximum range makes the Value setter throw.
            UI_OCR.Instance.cRadioBox4.Checked = bNumCheck;
            UI_OCR.Instance.cRadioBox3.Checked = bOCRCheck;
            UI_OCR.Instance.cNumericUpDown1.Value = Num;

            UI_OCR.Instance.textBox1.Text = checkOcr;

        }

        /// <summary>
        /// Fetches the linked image and regions; false when a linked output can't be had, and then
        /// neither the previous image nor the previous regions are kept.
        /// </summary>
        internal bool Getimage()
        {

            try
            {

                // job is not serialized, so it is fetched lazily on the first call after
                // construction or loading.
                if (job == null)
                {
                    job = base.GetJoeName();
                }

                if (Linkstring1 != null)
                {
                    // The cast throws if the linked output is not an HImage, which sends control
                    // to the catch below.
                    inputImage = (HImage)job.GeOutPutParamByName(Linkstring1, UI_OCR.Instance.linkControls1.DataType);
                }
                if (Linkstring0 != null)
                {
                    listregion = (List<HRegion>)job.GeOutPutParamByName(Linkstring0, UI_OCR.Instance.linkControls2.DataType);
                }
                if (inputImage != null)
                {
                    if (UI_OCR.Instance.Visible)
                    {
                        // The image is drawn only when the form is open and this tool's job is the
                        // one selected in the tree, so running other jobs does not overwrite the
                        // display.
                        if (job.jobName == Cthread.FindJobByName(UI_Tool.M_instance.jobView.SelectedNode.Text).jobName)
                        {
                            UI_OCR.Instance.hWindow_Final1.HobjectToHimage(inputImage);
                        }
                    }
                }
                return true;

            }
            catch
            {
                inputImage = null;
                listregion = new List<HRegion>();
                UI_Out.M_instance.Output("获取对象失败", Color.Red);
                return false;
            }

        }


        internal void DataUp()
        {
            // When a result exists, templatePose is replaced by a single entry copied field by
            // field from point1; with an empty L_result0 it is left unchanged.
            if (L_result0.Count != 0)
            {
                templatePose.Clear();
                XYU xyu1 = new XYU();
                xyu1.Point.X = point1.Point.X;
                xyu1.Point.Y = point1.Point.Y;
                xyu1.U = point1.U;
                templatePose.Add(xyu1);
            }
        }

        internal void Click_Result_List(DataGridView dgv, DataGridViewCellEventArgs e)
        {

        }
        internal void ClickResultDgv(DataGridViewCellEventArgs e)
        {
        }

        public override bool ExeModule()
        {
            try
            {

                bool isOK = true;
                UI_OCR.Instance.lbResult.Text = "";

                // With both checks off, nothing is fetched and no summary is written to
                // ResultsDic; only a true status is output.
                if (!bNumCheck && !bOCRCheck)
                {
                    AddOutPutParam("模块运行状态", DataType.布尔.ToString(), true);
                    return true;
                }
                // A failed fetch makes isOK false and, through the Getimage catch, empties
                // listregion, so with Num = 1 a count check also sees 0 and outputs the red count
                // string.
                isOK = Getimage();
                DelectOutput();
                if (ResultsList == null) ResultsList = new List<CommonResult>();
                if (ResultsList.Count > 0) ResultsList.Clear();
                // Registers ResultsList under the module name on the first run; later runs clear
                // whatever list the entry holds, and the entry is pointed back at ResultsList once
                // the summary is added.
                if (job.ResultsDic == null) job.ResultsDic = new Dictionary<string, List<CommonResult>>();
                if (!job.ResultsDic.ContainsKey(ModuleParam.ModuleName))
                {
                    job.ResultsDic.Add(ModuleParam.ModuleName, ResultsList);
                }
                else
                {
                    job.ResultsDic[ModuleParam.ModuleName].Clear();
                }
                commonResult = new CommonResult();

                string txt = string.Empty;
                if (bNumCheck)
                {
                    // Besides a failed fetch, only a count mismatch makes the run NG; recognition
                    // itself never changes isOK.
                    if (listregion.Count != Num)
                    {
                        isOK = false;
                        string str = "100;0;red;20;字符数量：" + listregion.Count.ToString();
                        base.AddOutPutParam("字符数量", DataType.字符串.ToString(), str);
                    }
                    else
                    {
                        string str = "100;0;green;20;字符数量：" + listregion.Count.ToString();
                        base.AddOutPutParam("字符数量", DataType.字符串.ToString(), str);
                    }
                    if (UI_OCR.Instance.Visible)
                    {
                        UI_OCR.Instance.lbResult.Text = "字符数量为" + listregion.Count.ToString();
                    }
                }
                if (bOCRCheck)
                {
                    // With no regions, recognition is skipped and txt stays empty, so the result
                    // still passes unless the fetch or the count check failed.
                    if (listregion.Count > 0)
                    {

                        HTuple confidence;
                        HRegion characters = new HRegion();

                        // Merges all regions into one HRegion tuple so that one OCR call
                        // classifies them together.
                        for (int i = 0; i < listregion.Count; i++)
                        {
                            if (i == 0)
                                characters = listregion[0];
                            else
                                characters = characters.ConcatObj(listregion[i]);
                        }
                        // Reorders the characters with HALCON's character sort, ascending by row,
                        // so the text follows their position in the image rather than the order of
                        // the linked list.
                        characters = characters.SortRegion("character", "true", "row");
                        // Returns one class per region, and the loop joins them in order into txt;
                        // classes A, 1 and B give A1B.
                        HTuple result = ocrHandle.DoOcrMultiClassMlp(characters, inputImage, out confidence);
                        for (int j = 0; j < result.TupleLength(); j++)
                        {
                            txt = txt + result.TupleSelect(j);
                        }
                        string str2 = "120;0;green;20;字符：" + txt;
                        base.AddOutPutParam("字符内容", DataType.字符串.ToString(), str2);
                        base.AddOutPutParam("字符", DataType.文本.ToString(), txt);

                        if (UI_OCR.Instance.Visible)
                        {
                            UI_OCR.Instance.lbResult.Text +=  " 字符:" + txt;
                            if (job.jobName == Cthread.FindJobByName(UI_Tool.M_instance.jobView.SelectedNode.Text).jobName)
                            {
                                UI_OCR.Instance.hWindow_Final1.DispObj(characters);
                            }
                        }
                    }
                }
                // Summary string: status, then the region count only when the count check is on,
                // then the text. With Num = 3 and three regions read as A1B, it is OK,3,A1B; with
                // OCR alone, it is OK,A1B.
                if (isOK) commonResult.str += "OK,";
                else commonResult.str += "NG,";
                if (bNumCheck) commonResult.str += listregion.Count + ",";
                commonResult.str += txt ;

                ResultsList.Add(commonResult);
                job.ResultsDic[ModuleParam.ModuleName] = ResultsList;
                base.AddOutPutParam("模块运行状态", DataType.布尔.ToString(), isOK);
                return isOK;

            }
            catch (Exception ex)
            {

                // Any exception, from the UI, the fetch or the OCR call, reports a false status
                // and is logged; by then the ResultsDic entry may already have been cleared.
                base.AddOutPutParam("模块运行状态", DataType.布尔.ToString(), false);
                Log.SaveError(ex);
                return false;

            }

        }


        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Runs after deserialization to rebuild fields that came back null, since field
            // initializers do not run then; inputImage, job and ResultsList are left for Getimage
            // and ExeModule.
            if (result == null)
            {
                result = new List<XYU>();
            }
            if (outputRegion == null)
            {
                outputRegion = new HObject();
            }
            if (inputSearchRegion == null)
            {
                inputSearchRegion = new HObject();
            }
            if (searchRegionImage == null)
            {
                searchRegionImage = new HImage();
            }
            if (listregion == null)
            {
                listregion = new List<HRegion>();
            }
            if (ocrHandle == null)
            {
                ocrHandle = new HOCRMlp();
                // Loads the classifier from the Config\ocr folder under Configuration.Systempath.
                ocrHandle.ReadOcrClassMlp(Configuration.Systempath + @"\Config\ocr\Industrial_0-9A-Z_Rej.omc");
            }
            
        }

    }
    /// <summary>
    /// Named, typed entry of L_prePorcessing that wraps an itemBase and is looked up by
    /// FindItemByName; enable starts true.
    /// </summary>
    [Serializable]
    class ItemType
    {
        internal string type;
        internal string itemName;
        internal itemBase item;
        internal bool enable = true;
        internal ItemType(string type, string itemName, itemBase item)
        {

            this.type = type;
            this.itemName = itemName;
            this.item = item;
        }
    }
    /// <summary>
    /// Empty serializable base type for the item an ItemType holds.
    /// </summary>
    [Serializable]
    public class itemBase
    {
        public itemBase()
        {
        }
    }
}
