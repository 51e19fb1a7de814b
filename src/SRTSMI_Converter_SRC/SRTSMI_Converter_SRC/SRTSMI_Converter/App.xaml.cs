using System;
using System.Windows;
using System.Diagnostics;
using System.Windows.Interop;
using System.Resources;




namespace SRTSMI_Converter
{   
    public class App : System.Windows.Application
    {

        [DebuggerNonUserCode]
        public void InitializeComponent()
        {
            base.StartupUri = new System.Uri("Window1.xaml", System.UriKind.Relative);
        }

        [STAThread]
        [DebuggerNonUserCode]
        public static void Main()
        {
            App app = new App();
            app.InitializeComponent();
            app.Run();
        }
    }

}
