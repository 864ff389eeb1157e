using System;
using System.Drawing;
using System.Windows.Forms;

namespace MessageLogs
{
    /// <summary>
    /// A non-modal log window: a read-only, scrolling text box that every WriteLine appends to.
    /// Set Caption, ShowDatetime, Font and FontSize before ShowWindow.
    /// </summary>
    public class MessageLog
    {
        private Form _window;
        private TextBox _textBox;

        public string Caption { get; set; }
        public bool ShowDatetime { get; set; }
        /// <summary>
        /// Font family name; a family the machine lacks falls back to the default font.
        /// </summary>
        public string Font { get; set; }
        public float FontSize { get; set; }

        public void ShowWindow()
        {
            _textBox = new TextBox();
            _textBox.Multiline = true;
            _textBox.ReadOnly = true;
            _textBox.ScrollBars = ScrollBars.Both;
            _textBox.WordWrap = false;
            _textBox.Dock = DockStyle.Fill;
            _textBox.Font = new Font(Font, FontSize);

            _window = new Form();
            _window.Text = Caption;
            _window.Size = new Size(800, 600);
            _window.Controls.Add(_textBox);
            _window.Show();
        }

        /// <summary>
        /// Appends the text and a line break, and scrolls to the end.
        /// </summary>
        public void WriteLine(string text)
        {
            if (ShowDatetime)
            {
                text = DateTime.Now.ToString() + "  " + text;
            }
            _textBox.AppendText(text + Environment.NewLine);
        }
    }
}
