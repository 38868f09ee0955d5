/*
 * The single settings window of the character-reading module lays out its controls at fixed
 * positions: a display, an image link box, a region link box, a count check with its expected
 * number, and a text check with its expected string. ShowModule binds the window to one module and
 * runs the module's LoadFrom and Getimage; after that, the tests find the module's settings in the
 * controls. OK copies every control back to the module and runs it, and the result text then
 * appears in lbResult.
 */
using Kit;
using System;
using System.Drawing;
using System.Windows.Forms;

using ViewWindow;
using Kintai.VisionCore.Metrology;

namespace ZenviNo
{
    /// <summary>
    /// 字符识别模块的设置窗口
    /// </summary>
    public class UI_OCR : Form
    {
        /// <summary>
        /// There is one shared window for all modules, and ShowModule rebinds it, so it edits one
        /// module at a time.
        /// </summary>
        public static UI_OCR Instance = new UI_OCR();

        /// <summary>
        /// This is set by ShowModule and is the target of every write in button1_Click.
        /// </summary>
        private OCR ocr;

        public linkControls linkControls1 = new linkControls { DataType = DataType.图像 };
        public linkControls linkControls2 = new linkControls { DataType = DataType.区域 };
        public HWindow_Final hWindow_Final1 = new HWindow_Final { SizeMode = PictureBoxSizeMode.Zoom };
        public cRadioBox cRadioBox4 = new cRadioBox { Text = "字符数量" };
        public cNumericUpDown cNumericUpDown1 = new cNumericUpDown();
        public cRadioBox cRadioBox3 = new cRadioBox { Text = "字符识别" };
        public TextBox textBox1 = new TextBox();
        public Label lbResult = new Label();
        public Button button1 = new Button { Text = "确定" };

        public UI_OCR()
        {
            Text = "字符识别";
            ClientSize = new Size(420, 340);
            hWindow_Final1.SetBounds(10, 10, 400, 200);
            Controls.Add(new Label { Text = "输入图像", Bounds = new Rectangle(10, 223, 60, 20) });
            linkControls1.SetBounds(70, 220, 340, 20);
            Controls.Add(new Label { Text = "字符区域", Bounds = new Rectangle(10, 248, 60, 20) });
            linkControls2.SetBounds(70, 245, 340, 20);
            cRadioBox4.SetBounds(10, 275, 90, 20);
            cNumericUpDown1.SetBounds(100, 275, 100, 20);
            cRadioBox3.SetBounds(210, 275, 90, 20);
            textBox1.SetBounds(300, 275, 110, 20);
            lbResult.SetBounds(10, 310, 310, 20);
            button1.SetBounds(330, 305, 80, 25);
            button1.Click += button1_Click;
            Controls.AddRange(new Control[] { hWindow_Final1, linkControls1, linkControls2, cRadioBox4, cNumericUpDown1, cRadioBox3, textBox1, lbResult, button1 });
        }

        /// <summary>
        /// 为模块打开设置窗口，显示模块的设置和链接的图像
        /// </summary>
        public void ShowModule(OCR ocr)
        {
            // The module is stored before its load methods run, so the OK handler writes back to
            // the module just shown.
            this.ocr = ocr;
            Show();
            ocr.LoadFrom();
            ocr.Getimage();
        }

        /// <summary>
        /// 确定：把窗口的设置写回模块并运行模块
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // The pairing crosses: the image box (linkControls1) feeds Linkstring1, and the region
            // box (linkControls2) feeds Linkstring0. Keep this pairing when moving controls.
            ocr.Linkstring1 = linkControls1.Text;
            ocr.Linkstring0 = linkControls2.Text;
            ocr.bNumCheck = cRadioBox4.Checked;
            ocr.bOCRCheck = cRadioBox3.Checked;
            // NumericUpDown.Value is a decimal, and the cast drops any fraction.
            ocr.Num = (int)cNumericUpDown1.Value;
            ocr.checkOcr = textBox1.Text;
            // The bool result is not used here, and the window stays open after the run.
            ocr.ExeModule();
        }
    }
}
