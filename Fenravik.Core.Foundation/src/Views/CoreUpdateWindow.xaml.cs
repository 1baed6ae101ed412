/*
 * Code-behind for an update window derived from CoreWindow; it adds no behavior beyond loading its
 * XAML.
 */
using Fenravik.Core.Wpf.CustomControls;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace Fenravik.Core.Foundation.Views
{
    /// <summary>
    /// CoreUpdateWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CoreUpdateWindow : CoreWindow
    {
        public CoreUpdateWindow()
        {
            // Builds the XAML-defined content, so it must run before any access to named elements.
            InitializeComponent();
        }
    }
}
