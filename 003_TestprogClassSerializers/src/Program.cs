using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using GenericClassManager;
using MessageLogs;

namespace TestprogClassSerializers
{
    //
    //  Tests serialization of classes to other classes and to XML.
    //
    //  Notes:
    //  1.  Must use a [serializable] class to avoid serialization/deserialization to object errors.
    //
    static class Program
    {
        //
        //  Globals...
        //
        public static MainForm _mainForm;
        /// <summary>
        /// The log window is created and shown before the main form, so it already exists for any
        /// code the form runs.
        /// </summary>
        public static MessageLog _messageLog;

        /// <summary>
        /// Windows Forms needs a single-threaded apartment for its dialogs and clipboard to work.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // This must run before any window is created, otherwise it throws
            // InvalidOperationException.
            Application.SetCompatibleTextRenderingDefault(false);

            _messageLog = new MessageLog();
            _messageLog.Caption = "Test Progam (TestprogClassSerializers)";
            _messageLog.ShowDatetime = false;
            _messageLog.Font = "Lucida Console";
            _messageLog.FontSize = 10f;
            _messageLog.ShowWindow();

            _mainForm = new MainForm();
            // The message loop runs until the main form closes. The log window does not keep the
            // application alive on its own.
            Application.Run(_mainForm);
        }
    }
}
