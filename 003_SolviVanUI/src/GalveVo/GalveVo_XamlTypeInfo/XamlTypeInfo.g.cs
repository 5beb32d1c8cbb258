#pragma warning disable 1591

namespace GalveVo.GalveVo_XamlTypeInfo
{
    internal partial class XamlTypeInfoProvider
    {
        private object Activate_112_AnimatedIcon()
        {
            return new global::Microsoft.UI.Xaml.Controls.AnimatedIcon();
        }
        private object Activate_114_AnimatedGlobalNavigationButtonVisualSource()
        {
            return new global::Microsoft.UI.Xaml.Controls.AnimatedVisuals.AnimatedGlobalNavigationButtonVisualSource();
        }
        private object Activate_116_AnimatedBackVisualSource()
        {
            return new global::Microsoft.UI.Xaml.Controls.AnimatedVisuals.AnimatedBackVisualSource();
        }
        private object Activate_119_TreeViewNode()
        {
            return new global::Microsoft.UI.Xaml.Controls.TreeViewNode();
        }
        private void StaticInitializer_0_XamlControlsResources()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.XamlControlsResources).TypeHandle);
        }
        private void StaticInitializer_4_LocalizationBindingSource()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.Utils.LocalizationBindingSource).TypeHandle);
        }
        private void StaticInitializer_5_BooleanToVisibilityConverter()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.Converters.BooleanToVisibilityConverter).TypeHandle);
        }
        private void StaticInitializer_6_SemanticBrushConverter()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.Converters.SemanticBrushConverter).TypeHandle);
        }
        private void StaticInitializer_7_PercentToHeightConverter()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.Converters.PercentToHeightConverter).TypeHandle);
        }
        private void StaticInitializer_8_StringToImageSourceConverter()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.Converters.StringToImageSourceConverter).TypeHandle);
        }
        private void StaticInitializer_9_SlidingCapsuleSwitch()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.Controls.SlidingCapsuleSwitch).TypeHandle);
        }
        private void StaticInitializer_11_IEnumerable()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.IEnumerable).TypeHandle);
        }
        private void StaticInitializer_13_CornerRadius()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.CornerRadius).TypeHandle);
        }
        private void StaticInitializer_14_ValueType()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.ValueType).TypeHandle);
        }
        private void StaticInitializer_16_Thickness()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Thickness).TypeHandle);
        }
        private void StaticInitializer_18_ICommand()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Windows.Input.ICommand).TypeHandle);
        }
        private void StaticInitializer_21_InfoBar()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.InfoBar).TypeHandle);
        }
        private void StaticInitializer_23_InfoBarSeverity()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.InfoBarSeverity).TypeHandle);
        }
        private void StaticInitializer_24_Enum()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Enum).TypeHandle);
        }
        private void StaticInitializer_30_InfoBarTemplateSettings()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.InfoBarTemplateSettings).TypeHandle);
        }
        private void StaticInitializer_32_ProgressRing()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.ProgressRing).TypeHandle);
        }
        private void StaticInitializer_33_ProgressRingTemplateSettings()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.ProgressRingTemplateSettings).TypeHandle);
        }
        private void StaticInitializer_34_ActivateLicenseDialog()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.Views.Dialogs.ActivateLicenseDialog).TypeHandle);
        }
        private void StaticInitializer_37_MelvotroConfirmDialog()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.Views.Dialogs.MelvotroConfirmDialog).TypeHandle);
        }
        private void StaticInitializer_38_UltralowServerSelectionDialog()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.Views.Dialogs.UltralowServerSelectionDialog).TypeHandle);
        }
        private void StaticInitializer_39_ProgressBar()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.ProgressBar).TypeHandle);
        }
        private void StaticInitializer_41_ProgressBarTemplateSettings()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.ProgressBarTemplateSettings).TypeHandle);
        }
        private void StaticInitializer_42_UpdateAvailableDialog()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.Views.Dialogs.UpdateAvailableDialog).TypeHandle);
        }
        private void StaticInitializer_43_AboutPage()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.Views.Pages.AboutPage).TypeHandle);
        }
        private void StaticInitializer_45_AboutViewModel()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.ViewModels.Pages.AboutViewModel).TypeHandle);
        }
        private void StaticInitializer_46_ObservableObject()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::CommunityToolkit.Mvvm.ComponentModel.ObservableObject).TypeHandle);
        }
        private void StaticInitializer_47_MarkdownTextBlock()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.Controls.MarkdownTextBlock).TypeHandle);
        }
        private void StaticInitializer_49_AiOptimizerPage()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.Views.Pages.AiOptimizerPage).TypeHandle);
        }
        private void StaticInitializer_50_AiOptimizerViewModel()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.ViewModels.Pages.AiOptimizerViewModel).TypeHandle);
        }
        private void StaticInitializer_51_AppHubPage()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.Views.Pages.AppHubPage).TypeHandle);
        }
        private void StaticInitializer_52_AppHubViewModel()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.ViewModels.Pages.AppHubViewModel).TypeHandle);
        }
        private void StaticInitializer_53_Expander()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.Expander).TypeHandle);
        }
        private void StaticInitializer_54_ExpandDirection()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.ExpandDirection).TypeHandle);
        }
        private void StaticInitializer_56_ExpanderTemplateSettings()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.ExpanderTemplateSettings).TypeHandle);
        }
        private void StaticInitializer_57_CleanerPage()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.Views.Pages.CleanerPage).TypeHandle);
        }
        private void StaticInitializer_58_CleanerViewModel()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.ViewModels.Pages.CleanerViewModel).TypeHandle);
        }
        private void StaticInitializer_59_DashboardPage()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.Views.Pages.DashboardPage).TypeHandle);
        }
        private void StaticInitializer_60_DashboardViewModel()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.ViewModels.Pages.DashboardViewModel).TypeHandle);
        }
        private void StaticInitializer_61_DebloaterPage()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.Views.Pages.DebloaterPage).TypeHandle);
        }
        private void StaticInitializer_62_DebloaterViewModel()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.ViewModels.Pages.DebloaterViewModel).TypeHandle);
        }
        private void StaticInitializer_63_DnsPage()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.Views.Pages.DnsPage).TypeHandle);
        }
        private void StaticInitializer_64_DnsViewModel()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.ViewModels.Pages.DnsViewModel).TypeHandle);
        }
        private void StaticInitializer_65_OptimizerPage()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.Views.Pages.OptimizerPage).TypeHandle);
        }
        private void StaticInitializer_66_OptimizerViewModel()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.ViewModels.Pages.OptimizerViewModel).TypeHandle);
        }
        private void StaticInitializer_67_SettingsPage()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.Views.Pages.SettingsPage).TypeHandle);
        }
        private void StaticInitializer_68_SettingsViewModel()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.ViewModels.Pages.SettingsViewModel).TypeHandle);
        }
        private void StaticInitializer_69_StartupServicesPage()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.Views.Pages.StartupServicesPage).TypeHandle);
        }
        private void StaticInitializer_70_StartupServicesViewModel()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.ViewModels.Pages.StartupServicesViewModel).TypeHandle);
        }
        private void StaticInitializer_71_SystemInfoPage()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.Views.Pages.SystemInfoPage).TypeHandle);
        }
        private void StaticInitializer_72_SystemInfoViewModel()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.ViewModels.Pages.SystemInfoViewModel).TypeHandle);
        }
        private void StaticInitializer_73_ItemsRepeater()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.ItemsRepeater).TypeHandle);
        }
        private void StaticInitializer_75_Layout()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.Layout).TypeHandle);
        }
        private void StaticInitializer_76_ItemCollectionTransitionProvider()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.ItemCollectionTransitionProvider).TypeHandle);
        }
        private void StaticInitializer_77_ItemsSourceView()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.ItemsSourceView).TypeHandle);
        }
        private void StaticInitializer_78_UniformGridLayout()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.UniformGridLayout).TypeHandle);
        }
        private void StaticInitializer_79_VirtualizingLayout()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.VirtualizingLayout).TypeHandle);
        }
        private void StaticInitializer_80_UniformGridLayoutItemsJustification()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsJustification).TypeHandle);
        }
        private void StaticInitializer_81_UniformGridLayoutItemsStretch()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsStretch).TypeHandle);
        }
        private void StaticInitializer_83_IndexBasedLayoutOrientation()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.IndexBasedLayoutOrientation).TypeHandle);
        }
        private void StaticInitializer_84_SystemToolsPage()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.Views.Pages.SystemToolsPage).TypeHandle);
        }
        private void StaticInitializer_85_SystemToolsViewModel()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.ViewModels.Pages.SystemToolsViewModel).TypeHandle);
        }
        private void StaticInitializer_86_UninstallerPage()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.Views.Pages.UninstallerPage).TypeHandle);
        }
        private void StaticInitializer_87_UninstallerViewModel()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.ViewModels.Pages.UninstallerViewModel).TypeHandle);
        }
        private void StaticInitializer_88_WindowEx()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::WinUIEx.WindowEx).TypeHandle);
        }
        private void StaticInitializer_90_AppWindow()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Windowing.AppWindow).TypeHandle);
        }
        private void StaticInitializer_91_Icon()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::WinUIEx.Icon).TypeHandle);
        }
        private void StaticInitializer_92_WindowState()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::WinUIEx.WindowState).TypeHandle);
        }
        private void StaticInitializer_93_AppWindowPresenter()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Windowing.AppWindowPresenter).TypeHandle);
        }
        private void StaticInitializer_94_AppWindowPresenterKind()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Windowing.AppWindowPresenterKind).TypeHandle);
        }
        private void StaticInitializer_95_SystemBackdrop()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::WinUIEx.SystemBackdrop).TypeHandle);
        }
        private void StaticInitializer_96_NavigationView()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.NavigationView).TypeHandle);
        }
        private void StaticInitializer_97_NavigationViewPaneDisplayMode()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode).TypeHandle);
        }
        private void StaticInitializer_98_NavigationViewBackButtonVisible()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible).TypeHandle);
        }
        private void StaticInitializer_99_IList()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.Generic.IList<object>).TypeHandle);
        }
        private void StaticInitializer_102_NavigationViewDisplayMode()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode).TypeHandle);
        }
        private void StaticInitializer_104_NavigationViewOverflowLabelMode()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewOverflowLabelMode).TypeHandle);
        }
        private void StaticInitializer_105_NavigationViewSelectionFollowsFocus()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewSelectionFollowsFocus).TypeHandle);
        }
        private void StaticInitializer_106_NavigationViewShoulderNavigationEnabled()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled).TypeHandle);
        }
        private void StaticInitializer_107_NavigationViewTemplateSettings()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewTemplateSettings).TypeHandle);
        }
        private void StaticInitializer_108_NavigationViewItem()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewItem).TypeHandle);
        }
        private void StaticInitializer_109_NavigationViewItemBase()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.NavigationViewItemBase).TypeHandle);
        }
        private void StaticInitializer_111_InfoBadge()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.InfoBadge).TypeHandle);
        }
        private void StaticInitializer_112_AnimatedIcon()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.AnimatedIcon).TypeHandle);
        }
        private void StaticInitializer_113_IAnimatedVisualSource2()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.IAnimatedVisualSource2).TypeHandle);
        }
        private void StaticInitializer_114_AnimatedGlobalNavigationButtonVisualSource()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.AnimatedVisuals.AnimatedGlobalNavigationButtonVisualSource).TypeHandle);
        }
        private void StaticInitializer_115_IReadOnlyDictionary()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.Generic.IReadOnlyDictionary<string, double>).TypeHandle);
        }
        private void StaticInitializer_116_AnimatedBackVisualSource()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.AnimatedVisuals.AnimatedBackVisualSource).TypeHandle);
        }
        private void StaticInitializer_117_MainWindow()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.Views.Windows.MainWindow).TypeHandle);
        }
        private void StaticInitializer_118_MainWindowViewModel()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::SolviVan.UI.ViewModels.Windows.MainWindowViewModel).TypeHandle);
        }
        private void StaticInitializer_119_TreeViewNode()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::Microsoft.UI.Xaml.Controls.TreeViewNode).TypeHandle);
        }
        private void StaticInitializer_120_IList()
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::System.Collections.Generic.IList<global::Microsoft.UI.Xaml.Controls.TreeViewNode>).TypeHandle);
        }
        private void MapAdd_0_XamlControlsResources(object instance, object key, object item)
        {
            global::System.Collections.Generic.IDictionary<object, object> collection = (global::System.Collections.Generic.IDictionary<object, object>)instance;
            object p0 = key;
            object p1 = item;
            collection.Add(p0, p1);
        }
        private void VectorAdd_99_IList(object instance, object item)
        {
            global::System.Collections.Generic.ICollection<object> collection = (global::System.Collections.Generic.ICollection<object>)instance;
            object p0 = item;
            collection.Add(p0);
        }
        private void VectorAdd_120_IList(object instance, object item)
        {
            global::System.Collections.Generic.ICollection<global::Microsoft.UI.Xaml.Controls.TreeViewNode> collection = (global::System.Collections.Generic.ICollection<global::Microsoft.UI.Xaml.Controls.TreeViewNode>)instance;
            global::Microsoft.UI.Xaml.Controls.TreeViewNode p0 = (global::Microsoft.UI.Xaml.Controls.TreeViewNode)item;
            collection.Add(p0);
        }
    }
}

#pragma warning restore 1591
