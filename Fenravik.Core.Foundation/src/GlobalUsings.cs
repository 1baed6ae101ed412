global using System.Globalization;
global using System.Windows;
global using System.Windows.Controls;
global using System.Windows.Data;
global using System.Windows.Input;
global using System.Windows.Media;
global using Fenravik.Core.Foundation.Descriptors;
global using Fenravik.Core.Foundation.UIComponents;
global using Fenravik.Core.Wpf.Services;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
