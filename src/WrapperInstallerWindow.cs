/*
 * Modal dialog that fills its texts from resources on load and reports, through GetStatus, the
 * process status read on the last Retry click. Retry closes it only when that status is None,
 * which is what the caller needs before it installs. Exit closes it and leaves the last status
 * that was read.
 */
using System.Windows;

namespace Telbeno.Lmo.AutoUpdater
{
    
    
    /// <summary>
    /// WrapperInstallerWindow
    /// </summary>
    public partial class WrapperInstallerWindow : System.Windows.Window
    {
        
        /// <summary>
        /// Starts as Unknown so a dialog closed without any Retry never reports None.
        /// </summary>
        private BusinessLogic.WordOutlookResearchbrowserProcessStatus m_WordOutlookRbProcessStatus = BusinessLogic.WordOutlookResearchbrowserProcessStatus.Unknown;

        public BusinessLogic.WordOutlookResearchbrowserProcessStatus GetStatus
        {
            get
            {
                return m_WordOutlookRbProcessStatus;
            }
        }

        public WrapperInstallerWindow()
        {
            InitializeComponent();
        }

        private void Retry_Click(object sender, RoutedEventArgs e)
        {
            // Each click reads the status afresh, so the user can close the blocking processes and
            // retry as often as needed.
            m_WordOutlookRbProcessStatus = BusinessLogic.WordOutlookRbStatus.GetWordOutlookRbStatus;

            // Close the window only when the installation can go ahead
            if ((m_WordOutlookRbProcessStatus == BusinessLogic.WordOutlookResearchbrowserProcessStatus.None))
            {
                this.Close();
            }
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Title = Resource.AutoUpdaterWindowTitle;
            Retry.Content = Resource.AutoUpdaterRetry;
            Exit.Content = Resource.AutoUpdaterExit;
            lblNote.Content = Resource.AutoUpdaterNote;
            textBlockMessage1.Text = Resource.AutoUpdaterMessage1;
            textBlockMessage2.Text = Resource.AutoUpdaterMessage2;
            textBlockHeaderMessage1.Text = Resource.AutoUpdaterHeaderMessage1;
            textBlockHeaderMessage2.Text = Resource.AutoUpdaterHeaderMessage2;
        }
    }
}
