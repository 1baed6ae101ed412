/*
 * Code-behind for a settings window derived from CoreWindow, with all layout defined in its paired
 * XAML.
 */
using Fenravik.Core.Wpf.CustomControls;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace Fenravik.Core.Foundation.Views
{
    /// <summary>
    /// CoreSettingWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CoreSettingWindow : CoreWindow
    {
        public CoreSettingWindow()
        {
            // Named XAML elements stay null until this call builds them.
            InitializeComponent();
        }
    }
}
