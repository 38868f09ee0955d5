// Stand-in for the vision platform that hosts the module: module base, jobs, job tree, output window,
// configuration, log, data types and UI controls, plain, with only the members that are called.
using HalconDotNet;
using Kintai.VisionCore.Metrology;
using NotchParm.VisionRun;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace NotchParm
{
    [Serializable]
    public class ModuleParam
    {
        public string ModuleName;
    }

    /// <summary>
    /// 模块基类：记住创建时作业树中选中的作业，输出以 "模块名.输出名" 发布到该作业
    /// </summary>
    [Serializable]
    public abstract class ToolBase
    {
        public ModuleParam ModuleParam = new ModuleParam();
        private string jobName = UI_Tool.M_instance.jobView.SelectedNode.Text;

        protected ToolBase()
        {
            ModuleParam.ModuleName = ((DisplayNameAttribute)TypeDescriptor.GetAttributes(this)[typeof(DisplayNameAttribute)]).DisplayName;
        }

        public abstract bool ExeModule();

        public Cthread GetJoeName()
        {
            return Cthread.FindJobByName(jobName);
        }

        public void AddOutPutParam(string name, string type, object value)
        {
            GetJoeName().outputs[ModuleParam.ModuleName + "." + name] = value;
        }

        public void DelectOutput()
        {
            Dictionary<string, object> outputs = GetJoeName().outputs;
            foreach (string link in outputs.Keys.Where(k => k.StartsWith(ModuleParam.ModuleName + ".")).ToList())
            {
                outputs.Remove(link);
            }
        }
    }

    public static class Configuration
    {
        /// <summary>
        /// 程序所在目录
        /// </summary>
        public static string Systempath = AppDomain.CurrentDomain.BaseDirectory;
    }

    public static class Log
    {
        public static void SaveError(Exception exception)
        {
            Console.Error.WriteLine(exception);
        }
    }
}

namespace NotchParm.VisionRun
{
    /// <summary>
    /// 作业：输出按链接 "模块名.输出名" 保存
    /// </summary>
    public class Cthread
    {
        public static List<Cthread> L_jobs = new List<Cthread>();
        public string jobName;
        public Dictionary<string, object> outputs = new Dictionary<string, object>();
        public Dictionary<string, List<CommonResult>> ResultsDic;

        public static Cthread FindJobByName(string jobName)
        {
            return L_jobs.Find(job => job.jobName == jobName);
        }

        /// <summary>
        /// 作业中一个图像输出的链接，没有时为 null
        /// </summary>
        public string GetoneImage()
        {
            return outputs.FirstOrDefault(output => output.Value is HImage).Key;
        }

        public object GeOutPutParamByName(string link, DataType type)
        {
            return outputs[link];
        }
    }

    public class UI_Tool : Form
    {
        public static UI_Tool M_instance = new UI_Tool();
        public TreeView jobView = new TreeView();

        public UI_Tool()
        {
            Controls.Add(jobView);
        }
    }

    public class UI_Out : Form
    {
        public static UI_Out M_instance = new UI_Out();
        public ListBox listBox1 = new ListBox();

        public UI_Out()
        {
            Controls.Add(listBox1);
        }

        public void Output(string text, Color color)
        {
            listBox1.Items.Add(text);
        }
    }
}

namespace Kintai.VisionCore.Metrology
{
    public enum DataType
    {
        布尔,
        字符串,
        文本,
        图像,
        区域
    }

    public class CommonResult
    {
        public string str;
    }

    [Serializable]
    public class XYU
    {
        public PointF Point;
        public double U;
    }

    public enum SortMode
    {
        dark
    }

    public enum RegionType
    {
        矩形
    }
}

namespace Kit
{
    public class linkControls : TextBox
    {
        public DataType DataType;
    }

    public class cRadioBox : CheckBox
    {
    }

    public class cNumericUpDown : NumericUpDown
    {
    }
}
