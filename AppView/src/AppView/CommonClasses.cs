using System.Windows.Forms;
using System.Drawing;

namespace AppView
{
    public static class CommonClasses
    {
        //convert string to .Net richtextbox friendly unicode string
        public static string string2UnicodeRtf(string text)
        {
            string UnicodeRtf = "";
            // A null text gives an empty string rather than throwing.
            if (text == null)
            {
                return UnicodeRtf;
            }
            for (int k = 0; k < text.Length; k++)
            {
                UnicodeRtf = UnicodeRtf + "\\u" + (int)text[k] + "\\'3f";
            }
            return UnicodeRtf;
        }

        //draw border around app panel in the given color
        public static void drawAppBorder(Graphics graphics, Color color, Panel panel)
        {
            //one-pixel wide border
            Rectangle BorderRect1 = new Rectangle(0, 0, panel.Width, panel.Height);
            ControlPaint.DrawBorder(graphics, BorderRect1, color, ButtonBorderStyle.Solid);

            //second one-pixel wide border to make it look better in .NET environment 
            Rectangle BorderRect2 = new Rectangle(1, 1, panel.Width - 2, panel.Height - 2);
            ControlPaint.DrawBorder(graphics, BorderRect2, color, ButtonBorderStyle.Solid);
        }

        //clear border around app panel by drawing it in the panel's background color
        public static void clearAppBorder(Graphics graphics, Panel panel)
        {
            //one-pixel wide border
            Rectangle BorderRect1 = new Rectangle(0, 0, panel.Width, panel.Height);
            ControlPaint.DrawBorder(graphics, BorderRect1, panel.BackColor, ButtonBorderStyle.Solid);

            //and the second one that drawAppBorder draws
            Rectangle BorderRect2 = new Rectangle(1, 1, panel.Width - 2, panel.Height - 2);
            ControlPaint.DrawBorder(graphics, BorderRect2, panel.BackColor, ButtonBorderStyle.Solid);
        }

        //Draw border around textbox
        public static void drawTextBoxBorder(Graphics graphics, Color color, TextBox textBox)
        {
            //inner - one-pixel wide border
            Rectangle BorderRect1 = new Rectangle(textBox.Left - 1, textBox.Top - 8, textBox.Width + 2, textBox.Height + 16);
            ControlPaint.DrawBorder(graphics, BorderRect1, color, ButtonBorderStyle.Solid);

            //second one-pixel wide border to make it look better in .NET environment - outer border
            Rectangle BorderRect2 = new Rectangle(textBox.Left - 2, textBox.Top - 9, textBox.Width + 4, textBox.Height + 18);
            ControlPaint.DrawBorder(graphics, BorderRect2, color, ButtonBorderStyle.Solid);
        }

        //Draw border around combobox
        public static void drawComboBoxBorder(Graphics graphics, Color color, ComboBox comboBox)
        {
            //one pixel wide border
            Rectangle BorderRect1 = new Rectangle(comboBox.Left -1, comboBox.Top -1, comboBox.Width + 2, comboBox.Height + 2);
            ControlPaint.DrawBorder(graphics, BorderRect1, color, ButtonBorderStyle.Solid);

            //second one pixel wide border to make it look better in .NET environment
            Rectangle BorderRect2 = new Rectangle(comboBox.Left -2, comboBox.Top -2, comboBox.Width + 4, comboBox.Height + 4);
            ControlPaint.DrawBorder(graphics, BorderRect2, color, ButtonBorderStyle.Solid);
        }
    }
}
