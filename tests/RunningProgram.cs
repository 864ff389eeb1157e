using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TestprogClassSerializers;

namespace ClassSerializersTests
{
    /// <summary>
    /// Runs the program through its entry point on a thread of its own, as a user starts it, and
    /// works its main form on that thread.
    /// </summary>
    internal sealed class RunningProgram : IDisposable
    {
        private readonly Thread _thread;

        public MainForm MainForm { get; private set; }
        public Form LogWindow { get; private set; }

        public RunningProgram()
        {
            _thread = new Thread(() => typeof(MainForm).Assembly.EntryPoint.Invoke(null, null));
            _thread.SetApartmentState(ApartmentState.STA);
            _thread.Start();
            for (int i = 0; i < 200 && (MainForm == null || !MainForm.IsHandleCreated || !MainForm.Visible); i++)
            {
                Thread.Sleep(50);
                MainForm = Application.OpenForms.OfType<MainForm>().FirstOrDefault();
            }
            LogWindow = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Text == "Test Progam (TestprogClassSerializers)");
        }

        public string LogText
        {
            get { return (string)MainForm.Invoke(new Func<string>(() => LogWindow.Controls[0].Text)); }
        }

        /// <summary>
        /// Sets the form up, clicks the named button and returns what the log window holds then.
        /// </summary>
        public string Click(string buttonName, Action<MainForm> setUp)
        {
            MainForm.Invoke(new Action(() =>
            {
                setUp(MainForm);
                ((Button)MainForm.Controls[buttonName]).PerformClick();
            }));
            return LogText;
        }

        /// <summary>
        /// Closes the main form and tells whether the program's Main returned.
        /// </summary>
        public bool Close()
        {
            MainForm.BeginInvoke(new Action(MainForm.Close));
            return _thread.Join(10000);
        }

        public void Dispose()
        {
            if (_thread.IsAlive)
            {
                Close();
            }
        }
    }
}
