/*
 * Code-behind for the main window: files dropped on the list become items holding the full path in
 * ToolTip and a processed flag in Tag, and Execute runs each unprocessed item through
 * SRTSMIConverter into the folder in TB_OutputFolder. The folder is read from user settings when
 * the window loads and saved when it closes. At construction the window requests a web page and
 * shows it in the browser control only if the server answers with status 200.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using System.IO;
using SRTSMI_Converter.Properties;

using System.Windows.Input;
using System.Diagnostics;

using System.Net;
using System.Net.NetworkInformation;

namespace SRTSMI_Converter
{
    public partial class Window1
    {
        
        public Window1()
        {
            this.InitializeComponent();
            // The request runs synchronously, so the constructor waits until the server answers or
            // the request fails.
            if (ConnectionAvailable("http://subtitle-tools.example/AD468x60.html") == true)
            {
                wb.Visibility = System.Windows.Visibility.Visible;
                wb.Navigate("http://subtitle-tools.example/AD468x60.html");
            }
            else
            {
                wb.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Converts only items whose Tag is 0 and sets it to 1 afterwards, so pressing Execute
        /// again skips finished files; an exception shows the file name with the message and leaves
        /// Tag at 0, so that file is tried again on the next click. One converter serves every
        /// file, since it clears its list for each conversion.
        /// </summary>
        private void B_Execute_Click(object sender, RoutedEventArgs e)
        {
            SRTSMIConverter conv = new SRTSMIConverter();
            if (listBox1.Items.Count == 0)
            {
                MessageBox.Show("Drag & Drop Smi or SRT files ");
                return;
            }
            else
            {
                foreach (ListBoxItem item in listBox1.Items)
                {
                    if ((int)item.Tag == 0)
                    {
                        try
                        {
                            if (conv.RunConverting((String)item.ToolTip, TB_OutputFolder.Text) == true)
                            {
                                item.Tag = 1;
                                item.Content += " [ Done ]";
                            }
                            else
                            {
                                item.Tag = 1;
                                item.Content += " [ Failed ]!";
                            }

                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(item.Content + ex.Message);
                        }
                    }
                }
            }
            
        }
        private void L_link_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Process.Start("http://subtitle-tools.example");
        }

        /// <summary>
        /// Adds each dropped path as an item showing only the file name; a path already in the
        /// list, compared by full path in ToolTip with case-sensitive String.Compare, is not added
        /// twice.
        /// </summary>
        private void listBox1_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop) == true)
            {
                string[] filepaths = e.Data.GetData(DataFormats.FileDrop, true) as string[];
                foreach (String fpath in filepaths)
                {
                    ListBoxItem item = new ListBoxItem();
                    item.Content = System.IO.Path.GetFileName(fpath);
                    item.ToolTip = fpath;
                    item.Tag = 0;
                    bool isListed = false;
                    foreach (ListBoxItem listedItem in listBox1.Items)
                    {
                        if (String.Compare((String)item.ToolTip, (String)listedItem.ToolTip) == 0)
                        {
                            isListed = true;
                            break;
                        }
                    }
                    if (isListed == false)
                        listBox1.Items.Add(item);
                }
            }
        }

        private void B_RemoveAll_Click(object sender, RoutedEventArgs e)
        {
            listBox1.Items.Clear();
        }

        private void B_Remove_Click(object sender, RoutedEventArgs e)
        {
            // SelectedIndex is the first selected item, so removing it repeatedly empties the
            // selection one item at a time.
            while (listBox1.SelectedItems.Count > 0)
            {
                listBox1.Items.RemoveAt(listBox1.SelectedIndex);
            }
        }

        private void B_Folder_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderDlg = new System.Windows.Forms.FolderBrowserDialog();
            folderDlg.Description = "Select Output Folder";
            if (folderDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                TB_OutputFolder.Text = folderDlg.SelectedPath;
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // While the box holds the default result folder nothing is saved, so the stored
            // settings keep their previous values; any other folder is stored and marks the first
            // run as over.
            if (string.Compare(TB_OutputFolder.Text,Directory.GetCurrentDirectory()+"\\result") == 0)
            {
                return;
            }
            

            Settings.Default.isfirst_st = false;
            Settings.Default.OutputFolder_st = TB_OutputFolder.Text;
            Settings.Default.Save();
            
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // On a first run, and until another folder is saved, output goes to a result folder
            // under the working directory of that launch.
            if (Settings.Default.isfirst_st == true)
            {
                TB_OutputFolder.Text = Directory.GetCurrentDirectory() + "\\result";
            }
            else
            {
                TB_OutputFolder.Text = Settings.Default.OutputFolder_st;
            }
        }
        /// <summary>
        /// Pings two public hosts with a 300 ms timeout each and returns true at the first success;
        /// no available network or any exception gives false.
        /// </summary>
        public static Boolean isConnectionAvailable()
        {
            Boolean _isconnectable = false;

            if (!NetworkInterface.GetIsNetworkAvailable())
                return _isconnectable;

            String[] hostNames = new String[] { "www.google.com", "www.yahoo.com" };

            Ping ping;

            try
            {
                using (ping = new Ping())
                {
                    foreach (String hostName in hostNames)
                    {
                        PingReply pingReply = ping.Send(hostName, 300);
                        if (pingReply.Status == IPStatus.Success)
                        {
                            _isconnectable = true;
                            break;
                        }
                    }
                }
            }
            catch
            {
                
            }

            return _isconnectable;

        }


        /// <summary>
        /// Returns true only for status 200, closing the response in both branches; a WebException
        /// gives false, while other exceptions, such as one from a malformed address, reach the
        /// caller.
        /// </summary>
        public static Boolean ConnectionAvailable(String strServer)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(strServer);

                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                if (HttpStatusCode.OK == response.StatusCode)
                {
                    // HTTP = 200 - Internet connection available, server online
                    response.Close();
                    return true;
                }
                else
                {
                    // Other status - Server or connection not available
                    response.Close();
                    return false;
                }
            }
            catch (WebException)
            {
                // Exception - connection not available
                return false;
            }
        }




    }
}
