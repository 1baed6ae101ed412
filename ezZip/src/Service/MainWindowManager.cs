using ezZip.View;
using ezZip.ViewModel;
using Fenravik.Core.Enums;
using Fenravik.Core.Wpf.Services;

namespace ezZip.Service
{
    /// <summary>
    /// Keeps the one main window of the process and the archive it has open.
    /// </summary>
    public sealed class MainWindowManager
    {
        public static MainWindowManager Instance { get; } = new();

        private MainViewModel? _viewModel;

        private MainWindowManager()
        {
        }

        public void ShowWindow()
        {
            ShowWindow(null, TriggerSourceEnum.main);
        }

        /// <summary>
        /// Shows the main window, opening it when it is not open, and then the archive when one is
        /// named.
        /// </summary>
        public void ShowWindow(string? archivePath, TriggerSourceEnum triggerSource)
        {
            if (_viewModel == null)
            {
                var viewModel = new MainViewModel();
                var window = CoreViewManager.Instance.Show<MainWindow>(viewModel);
                window.Closed += (_, _) =>
                {
                    viewModel.CloseArchive();
                    _viewModel = null;
                };
                _viewModel = viewModel;
            }
            else
            {
                CoreViewManager.Instance.GetWindow(_viewModel.Id)?.Activate();
            }

            if (archivePath != null)
            {
                _ = _viewModel.OpenArchiveAsync(archivePath, triggerSource);
            }
        }

        /// <summary>
        /// Closes the archive in the main window when it is this one, for example before it is
        /// deleted.
        /// </summary>
        public void ClearOpenedArchiveEntry(string archivePath)
        {
            if (_viewModel?.ArchivePath != null && string.Equals(_viewModel.ArchivePath, archivePath, StringComparison.OrdinalIgnoreCase))
            {
                CloseOnWindowThread(_viewModel);
            }
        }

        private static void CloseOnWindowThread(MainViewModel viewModel)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(viewModel.CloseArchive);
        }
    }
}
