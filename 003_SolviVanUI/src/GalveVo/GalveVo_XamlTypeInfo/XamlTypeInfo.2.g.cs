namespace GalveVo.GalveVo_XamlTypeInfo
{
    using global::System;

    internal partial class XamlTypeInfoProvider
    {
        private global::Microsoft.UI.Xaml.Markup.IXamlType CreateXamlType(
            int typeIndex)
        {
            global::Microsoft.UI.Xaml.Markup.IXamlType xamlType = null;
            XamlUserType userXamlType;
            string typeName = _typeNameTable[typeIndex];
            global::System.Type userType = _typeTable[typeIndex];
            
            switch (typeIndex)
            {
                case 0:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.ResourceDictionary"))
                    {
                        Activator = Activate_0_XamlControlsResources,
                        StaticInitializer = StaticInitializer_0_XamlControlsResources,
                        DictionaryAdd = MapAdd_0_XamlControlsResources,
                    }; 
                userXamlType.AddMemberName("UseCompactResources");
                xamlType = userXamlType;
                break;
                case 1:
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
                case 2:
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
                case 3:
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
                case 4:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Object"))
                    {
                        Activator = Activate_4_LocalizationBindingSource,
                        StaticInitializer = StaticInitializer_4_LocalizationBindingSource,
                    }; 
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 5:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Object"))
                    {
                        Activator = Activate_5_BooleanToVisibilityConverter,
                        StaticInitializer = StaticInitializer_5_BooleanToVisibilityConverter,
                    }; 
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 6:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Object"))
                    {
                        Activator = Activate_6_SemanticBrushConverter,
                        StaticInitializer = StaticInitializer_6_SemanticBrushConverter,
                    }; 
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 7:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Object"))
                    {
                        Activator = Activate_7_PercentToHeightConverter,
                        StaticInitializer = StaticInitializer_7_PercentToHeightConverter,
                    }; 
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 8:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Object"))
                    {
                        Activator = Activate_8_StringToImageSourceConverter,
                        StaticInitializer = StaticInitializer_8_StringToImageSourceConverter,
                    }; 
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 9:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"))
                    {
                        Activator = Activate_9_SlidingCapsuleSwitch,
                        StaticInitializer = StaticInitializer_9_SlidingCapsuleSwitch,
                    }; 
                userXamlType.AddMemberName("ItemsSource");
                userXamlType.AddMemberName("SelectedIndex");
                userXamlType.AddMemberName("SelectedItem");
                userXamlType.AddMemberName("ItemCornerRadius");
                userXamlType.AddMemberName("ItemWidth");
                userXamlType.AddMemberName("ItemHeight");
                userXamlType.AddMemberName("ItemSpacing");
                userXamlType.AddMemberName("SwitchPadding");
                userXamlType.AddMemberName("PillBrush");
                userXamlType.AddMemberName("SelectionChangedCommand");
                userXamlType.AddMemberName("IconWidth");
                userXamlType.AddMemberName("IconHeight");
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 10:
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
                case 11:
                userXamlType = new XamlUserType(this, typeName, userType, null)
                {
                    StaticInitializer = StaticInitializer_11_IEnumerable,
                }; 
                userXamlType.SetIsReturnTypeStub();
                xamlType = userXamlType;
                break;
                case 12:
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
                case 13:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("System.ValueType"))
                    {
                        StaticInitializer = StaticInitializer_13_CornerRadius,
                    }; 
                userXamlType.AddMemberName("TopLeft");
                userXamlType.AddMemberName("TopRight");
                userXamlType.AddMemberName("BottomRight");
                userXamlType.AddMemberName("BottomLeft");
                xamlType = userXamlType;
                break;
                case 14:
                xamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Object"))
                    {
                        StaticInitializer = StaticInitializer_14_ValueType,
                    }; 
                break;
                case 15:
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
                case 16:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("System.ValueType"))
                    {
                        StaticInitializer = StaticInitializer_16_Thickness,
                    }; 
                userXamlType.AddMemberName("Left");
                userXamlType.AddMemberName("Top");
                userXamlType.AddMemberName("Right");
                userXamlType.AddMemberName("Bottom");
                xamlType = userXamlType;
                break;
                case 17:
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
                case 18:
                userXamlType = new XamlUserType(this, typeName, userType, null)
                {
                    StaticInitializer = StaticInitializer_18_ICommand,
                }; 
                userXamlType.SetIsReturnTypeStub();
                xamlType = userXamlType;
                break;
                case 19:
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
                case 20:
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
                case 21:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"))
                    {
                        Activator = Activate_21_InfoBar,
                        StaticInitializer = StaticInitializer_21_InfoBar,
                    }; 
                userXamlType.SetContentPropertyName("Microsoft.UI.Xaml.Controls.InfoBar.Content");
                userXamlType.AddMemberName("Content");
                userXamlType.AddMemberName("IsOpen");
                userXamlType.AddMemberName("IsClosable");
                userXamlType.AddMemberName("Severity");
                userXamlType.AddMemberName("ActionButton");
                userXamlType.AddMemberName("CloseButtonCommand");
                userXamlType.AddMemberName("CloseButtonCommandParameter");
                userXamlType.AddMemberName("CloseButtonStyle");
                userXamlType.AddMemberName("ContentTemplate");
                userXamlType.AddMemberName("IconSource");
                userXamlType.AddMemberName("IsIconVisible");
                userXamlType.AddMemberName("Message");
                userXamlType.AddMemberName("TemplateSettings");
                userXamlType.AddMemberName("Title");
                xamlType = userXamlType;
                break;
                case 22:
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
                case 23:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("System.Enum"))
                    {
                        StaticInitializer = StaticInitializer_23_InfoBarSeverity,
                    }; 
                userXamlType.AddEnumValue("Informational", global::Microsoft.UI.Xaml.Controls.InfoBarSeverity.Informational);
                userXamlType.AddEnumValue("Success", global::Microsoft.UI.Xaml.Controls.InfoBarSeverity.Success);
                userXamlType.AddEnumValue("Warning", global::Microsoft.UI.Xaml.Controls.InfoBarSeverity.Warning);
                userXamlType.AddEnumValue("Error", global::Microsoft.UI.Xaml.Controls.InfoBarSeverity.Error);
                xamlType = userXamlType;
                break;
                case 24:
                xamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("System.ValueType"))
                    {
                        StaticInitializer = StaticInitializer_24_Enum,
                    }; 
                break;
                case 25:
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
                case 26:
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
                case 27:
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
                case 28:
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
                case 29:
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
                case 30:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"))
                    {
                        StaticInitializer = StaticInitializer_30_InfoBarTemplateSettings,
                    }; 
                userXamlType.SetIsReturnTypeStub();
                xamlType = userXamlType;
                break;
                case 31:
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
                case 32:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"))
                    {
                        Activator = Activate_32_ProgressRing,
                        StaticInitializer = StaticInitializer_32_ProgressRing,
                    }; 
                userXamlType.AddMemberName("IsActive");
                userXamlType.AddMemberName("IsIndeterminate");
                userXamlType.AddMemberName("Maximum");
                userXamlType.AddMemberName("Minimum");
                userXamlType.AddMemberName("TemplateSettings");
                userXamlType.AddMemberName("Value");
                xamlType = userXamlType;
                break;
                case 33:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"))
                    {
                        StaticInitializer = StaticInitializer_33_ProgressRingTemplateSettings,
                    }; 
                userXamlType.SetIsReturnTypeStub();
                xamlType = userXamlType;
                break;
                case 34:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentDialog"))
                    {
                        StaticInitializer = StaticInitializer_34_ActivateLicenseDialog,
                    }; 
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 35:
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
                case 36:
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
                case 37:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentDialog"))
                    {
                        StaticInitializer = StaticInitializer_37_MelvotroConfirmDialog,
                    }; 
                userXamlType.AddMemberName("Confirmed");
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 38:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentDialog"))
                    {
                        StaticInitializer = StaticInitializer_38_UltralowServerSelectionDialog,
                    }; 
                userXamlType.AddMemberName("SelectedServer");
                userXamlType.AddMemberName("IsConfirmed");
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 39:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Primitives.RangeBase"))
                    {
                        Activator = Activate_39_ProgressBar,
                        StaticInitializer = StaticInitializer_39_ProgressBar,
                    }; 
                userXamlType.AddMemberName("IsIndeterminate");
                userXamlType.AddMemberName("ShowError");
                userXamlType.AddMemberName("ShowPaused");
                userXamlType.AddMemberName("TemplateSettings");
                xamlType = userXamlType;
                break;
                case 40:
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
                case 41:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"))
                    {
                        StaticInitializer = StaticInitializer_41_ProgressBarTemplateSettings,
                    }; 
                userXamlType.SetIsReturnTypeStub();
                xamlType = userXamlType;
                break;
                case 42:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentDialog"))
                    {
                        StaticInitializer = StaticInitializer_42_UpdateAvailableDialog,
                    }; 
                userXamlType.AddMemberName("UserDismissed");
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 43:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"))
                    {
                        Activator = Activate_43_AboutPage,
                        StaticInitializer = StaticInitializer_43_AboutPage,
                    }; 
                userXamlType.AddMemberName("ViewModel");
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 44:
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
                case 45:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("CommunityToolkit.Mvvm.ComponentModel.ObservableObject"))
                    {
                        StaticInitializer = StaticInitializer_45_AboutViewModel,
                    }; 
                userXamlType.SetIsReturnTypeStub();
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 46:
                xamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Object"))
                    {
                        StaticInitializer = StaticInitializer_46_ObservableObject,
                    }; 
                break;
                case 47:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.Controls.UserControl"))
                    {
                        Activator = Activate_47_MarkdownTextBlock,
                        StaticInitializer = StaticInitializer_47_MarkdownTextBlock,
                    }; 
                userXamlType.AddMemberName("Text");
                userXamlType.AddMemberName("IsTextSelectionEnabled");
                userXamlType.AddMemberName("TextWrapping");
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 48:
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
                case 49:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"))
                    {
                        Activator = Activate_49_AiOptimizerPage,
                        StaticInitializer = StaticInitializer_49_AiOptimizerPage,
                    }; 
                userXamlType.AddMemberName("ViewModel");
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 50:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("CommunityToolkit.Mvvm.ComponentModel.ObservableObject"))
                    {
                        StaticInitializer = StaticInitializer_50_AiOptimizerViewModel,
                    }; 
                userXamlType.SetIsReturnTypeStub();
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 51:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"))
                    {
                        Activator = Activate_51_AppHubPage,
                        StaticInitializer = StaticInitializer_51_AppHubPage,
                    }; 
                userXamlType.AddMemberName("ViewModel");
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 52:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("CommunityToolkit.Mvvm.ComponentModel.ObservableObject"))
                    {
                        StaticInitializer = StaticInitializer_52_AppHubViewModel,
                    }; 
                userXamlType.SetIsReturnTypeStub();
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 53:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentControl"))
                    {
                        Activator = Activate_53_Expander,
                        StaticInitializer = StaticInitializer_53_Expander,
                    }; 
                userXamlType.AddMemberName("IsExpanded");
                userXamlType.AddMemberName("Header");
                userXamlType.AddMemberName("ExpandDirection");
                userXamlType.AddMemberName("HeaderTemplate");
                userXamlType.AddMemberName("HeaderTemplateSelector");
                userXamlType.AddMemberName("TemplateSettings");
                xamlType = userXamlType;
                break;
                case 54:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("System.Enum"))
                    {
                        StaticInitializer = StaticInitializer_54_ExpandDirection,
                    }; 
                userXamlType.AddEnumValue("Down", global::Microsoft.UI.Xaml.Controls.ExpandDirection.Down);
                userXamlType.AddEnumValue("Up", global::Microsoft.UI.Xaml.Controls.ExpandDirection.Up);
                xamlType = userXamlType;
                break;
                case 55:
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
                case 56:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"))
                    {
                        StaticInitializer = StaticInitializer_56_ExpanderTemplateSettings,
                    }; 
                userXamlType.SetIsReturnTypeStub();
                xamlType = userXamlType;
                break;
                case 57:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"))
                    {
                        Activator = Activate_57_CleanerPage,
                        StaticInitializer = StaticInitializer_57_CleanerPage,
                    }; 
                userXamlType.AddMemberName("ViewModel");
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 58:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("CommunityToolkit.Mvvm.ComponentModel.ObservableObject"))
                    {
                        StaticInitializer = StaticInitializer_58_CleanerViewModel,
                    }; 
                userXamlType.SetIsReturnTypeStub();
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 59:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"))
                    {
                        Activator = Activate_59_DashboardPage,
                        StaticInitializer = StaticInitializer_59_DashboardPage,
                    }; 
                userXamlType.AddMemberName("ViewModel");
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 60:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("CommunityToolkit.Mvvm.ComponentModel.ObservableObject"))
                    {
                        StaticInitializer = StaticInitializer_60_DashboardViewModel,
                    }; 
                userXamlType.SetIsReturnTypeStub();
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 61:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"))
                    {
                        Activator = Activate_61_DebloaterPage,
                        StaticInitializer = StaticInitializer_61_DebloaterPage,
                    }; 
                userXamlType.AddMemberName("ViewModel");
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 62:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("CommunityToolkit.Mvvm.ComponentModel.ObservableObject"))
                    {
                        StaticInitializer = StaticInitializer_62_DebloaterViewModel,
                    }; 
                userXamlType.SetIsReturnTypeStub();
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 63:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"))
                    {
                        Activator = Activate_63_DnsPage,
                        StaticInitializer = StaticInitializer_63_DnsPage,
                    }; 
                userXamlType.AddMemberName("ViewModel");
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 64:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("CommunityToolkit.Mvvm.ComponentModel.ObservableObject"))
                    {
                        StaticInitializer = StaticInitializer_64_DnsViewModel,
                    }; 
                userXamlType.SetIsReturnTypeStub();
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 65:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"))
                    {
                        Activator = Activate_65_OptimizerPage,
                        StaticInitializer = StaticInitializer_65_OptimizerPage,
                    }; 
                userXamlType.AddMemberName("ViewModel");
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 66:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("CommunityToolkit.Mvvm.ComponentModel.ObservableObject"))
                    {
                        StaticInitializer = StaticInitializer_66_OptimizerViewModel,
                    }; 
                userXamlType.SetIsReturnTypeStub();
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 67:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"))
                    {
                        Activator = Activate_67_SettingsPage,
                        StaticInitializer = StaticInitializer_67_SettingsPage,
                    }; 
                userXamlType.AddMemberName("ViewModel");
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 68:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("CommunityToolkit.Mvvm.ComponentModel.ObservableObject"))
                    {
                        StaticInitializer = StaticInitializer_68_SettingsViewModel,
                    }; 
                userXamlType.SetIsReturnTypeStub();
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 69:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"))
                    {
                        Activator = Activate_69_StartupServicesPage,
                        StaticInitializer = StaticInitializer_69_StartupServicesPage,
                    }; 
                userXamlType.AddMemberName("ViewModel");
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 70:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("CommunityToolkit.Mvvm.ComponentModel.ObservableObject"))
                    {
                        StaticInitializer = StaticInitializer_70_StartupServicesViewModel,
                    }; 
                userXamlType.SetIsReturnTypeStub();
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 71:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"))
                    {
                        Activator = Activate_71_SystemInfoPage,
                        StaticInitializer = StaticInitializer_71_SystemInfoPage,
                    }; 
                userXamlType.AddMemberName("ViewModel");
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 72:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("CommunityToolkit.Mvvm.ComponentModel.ObservableObject"))
                    {
                        StaticInitializer = StaticInitializer_72_SystemInfoViewModel,
                    }; 
                userXamlType.SetIsReturnTypeStub();
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 73:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.FrameworkElement"))
                    {
                        Activator = Activate_73_ItemsRepeater,
                        StaticInitializer = StaticInitializer_73_ItemsRepeater,
                    }; 
                userXamlType.SetContentPropertyName("Microsoft.UI.Xaml.Controls.ItemsRepeater.ItemTemplate");
                userXamlType.AddMemberName("ItemTemplate");
                userXamlType.AddMemberName("ItemsSource");
                userXamlType.AddMemberName("Layout");
                userXamlType.AddMemberName("Background");
                userXamlType.AddMemberName("HorizontalCacheLength");
                userXamlType.AddMemberName("ItemTransitionProvider");
                userXamlType.AddMemberName("ItemsSourceView");
                userXamlType.AddMemberName("VerticalCacheLength");
                xamlType = userXamlType;
                break;
                case 74:
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
                case 75:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"))
                    {
                        StaticInitializer = StaticInitializer_75_Layout,
                    }; 
                userXamlType.AddMemberName("IndexBasedLayoutOrientation");
                xamlType = userXamlType;
                break;
                case 76:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Object"))
                    {
                        StaticInitializer = StaticInitializer_76_ItemCollectionTransitionProvider,
                    }; 
                userXamlType.SetIsReturnTypeStub();
                xamlType = userXamlType;
                break;
                case 77:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Object"))
                    {
                        StaticInitializer = StaticInitializer_77_ItemsSourceView,
                    }; 
                userXamlType.SetIsReturnTypeStub();
                xamlType = userXamlType;
                break;
                case 78:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.Controls.VirtualizingLayout"))
                    {
                        Activator = Activate_78_UniformGridLayout,
                        StaticInitializer = StaticInitializer_78_UniformGridLayout,
                    }; 
                userXamlType.AddMemberName("MinItemWidth");
                userXamlType.AddMemberName("MinRowSpacing");
                userXamlType.AddMemberName("MinColumnSpacing");
                userXamlType.AddMemberName("ItemsJustification");
                userXamlType.AddMemberName("ItemsStretch");
                userXamlType.AddMemberName("MaximumRowsOrColumns");
                userXamlType.AddMemberName("MinItemHeight");
                userXamlType.AddMemberName("Orientation");
                xamlType = userXamlType;
                break;
                case 79:
                xamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Layout"))
                    {
                        Activator = Activate_79_VirtualizingLayout,
                        StaticInitializer = StaticInitializer_79_VirtualizingLayout,
                    }; 
                break;
                case 80:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("System.Enum"))
                    {
                        StaticInitializer = StaticInitializer_80_UniformGridLayoutItemsJustification,
                    }; 
                userXamlType.AddEnumValue("Start", global::Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsJustification.Start);
                userXamlType.AddEnumValue("Center", global::Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsJustification.Center);
                userXamlType.AddEnumValue("End", global::Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsJustification.End);
                userXamlType.AddEnumValue("SpaceAround", global::Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsJustification.SpaceAround);
                userXamlType.AddEnumValue("SpaceBetween", global::Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsJustification.SpaceBetween);
                userXamlType.AddEnumValue("SpaceEvenly", global::Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsJustification.SpaceEvenly);
                xamlType = userXamlType;
                break;
                case 81:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("System.Enum"))
                    {
                        StaticInitializer = StaticInitializer_81_UniformGridLayoutItemsStretch,
                    }; 
                userXamlType.AddEnumValue("None", global::Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsStretch.None);
                userXamlType.AddEnumValue("Fill", global::Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsStretch.Fill);
                userXamlType.AddEnumValue("Uniform", global::Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsStretch.Uniform);
                xamlType = userXamlType;
                break;
                case 82:
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
                case 83:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("System.Enum"))
                    {
                        StaticInitializer = StaticInitializer_83_IndexBasedLayoutOrientation,
                    }; 
                userXamlType.AddEnumValue("None", global::Microsoft.UI.Xaml.Controls.IndexBasedLayoutOrientation.None);
                userXamlType.AddEnumValue("TopToBottom", global::Microsoft.UI.Xaml.Controls.IndexBasedLayoutOrientation.TopToBottom);
                userXamlType.AddEnumValue("LeftToRight", global::Microsoft.UI.Xaml.Controls.IndexBasedLayoutOrientation.LeftToRight);
                xamlType = userXamlType;
                break;
                case 84:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"))
                    {
                        Activator = Activate_84_SystemToolsPage,
                        StaticInitializer = StaticInitializer_84_SystemToolsPage,
                    }; 
                userXamlType.AddMemberName("ViewModel");
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 85:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("CommunityToolkit.Mvvm.ComponentModel.ObservableObject"))
                    {
                        StaticInitializer = StaticInitializer_85_SystemToolsViewModel,
                    }; 
                userXamlType.SetIsReturnTypeStub();
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 86:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Page"))
                    {
                        Activator = Activate_86_UninstallerPage,
                        StaticInitializer = StaticInitializer_86_UninstallerPage,
                    }; 
                userXamlType.AddMemberName("ViewModel");
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 87:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("CommunityToolkit.Mvvm.ComponentModel.ObservableObject"))
                    {
                        StaticInitializer = StaticInitializer_87_UninstallerViewModel,
                    }; 
                userXamlType.SetIsReturnTypeStub();
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 88:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.Window"))
                    {
                        Activator = Activate_88_WindowEx,
                        StaticInitializer = StaticInitializer_88_WindowEx,
                    }; 
                userXamlType.SetContentPropertyName("WinUIEx.WindowEx.WindowContent");
                userXamlType.AddMemberName("WindowContent");
                userXamlType.AddMemberName("MinHeight");
                userXamlType.AddMemberName("MinWidth");
                userXamlType.AddMemberName("Title");
                userXamlType.AddMemberName("AppWindow");
                userXamlType.AddMemberName("TaskBarIcon");
                userXamlType.AddMemberName("PersistenceId");
                userXamlType.AddMemberName("IsTitleBarVisible");
                userXamlType.AddMemberName("IsMinimizable");
                userXamlType.AddMemberName("IsMaximizable");
                userXamlType.AddMemberName("IsResizable");
                userXamlType.AddMemberName("IsVisibleInTray");
                userXamlType.AddMemberName("WindowState");
                userXamlType.AddMemberName("IsShownInSwitchers");
                userXamlType.AddMemberName("IsAlwaysOnTop");
                userXamlType.AddMemberName("Presenter");
                userXamlType.AddMemberName("PresenterKind");
                userXamlType.AddMemberName("Width");
                userXamlType.AddMemberName("Height");
                userXamlType.AddMemberName("MaxWidth");
                userXamlType.AddMemberName("MaxHeight");
                userXamlType.AddMemberName("Backdrop");
                xamlType = userXamlType;
                break;
                case 89:
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
                case 90:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Object"))
                    {
                        StaticInitializer = StaticInitializer_90_AppWindow,
                    }; 
                userXamlType.SetIsReturnTypeStub();
                xamlType = userXamlType;
                break;
                case 91:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Object"))
                    {
                        StaticInitializer = StaticInitializer_91_Icon,
                    }; 
                userXamlType.CreateFromStringMethod = global::WinUIEx.Icon.FromFile;
                userXamlType.SetIsReturnTypeStub();
                xamlType = userXamlType;
                break;
                case 92:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("System.Enum"))
                    {
                        StaticInitializer = StaticInitializer_92_WindowState,
                    }; 
                userXamlType.AddEnumValue("Normal", global::WinUIEx.WindowState.Normal);
                userXamlType.AddEnumValue("Minimized", global::WinUIEx.WindowState.Minimized);
                userXamlType.AddEnumValue("Maximized", global::WinUIEx.WindowState.Maximized);
                xamlType = userXamlType;
                break;
                case 93:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Object"))
                    {
                        StaticInitializer = StaticInitializer_93_AppWindowPresenter,
                    }; 
                userXamlType.SetIsReturnTypeStub();
                xamlType = userXamlType;
                break;
                case 94:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("System.Enum"))
                    {
                        StaticInitializer = StaticInitializer_94_AppWindowPresenterKind,
                    }; 
                userXamlType.AddEnumValue("Default", global::Microsoft.UI.Windowing.AppWindowPresenterKind.Default);
                userXamlType.AddEnumValue("CompactOverlay", global::Microsoft.UI.Windowing.AppWindowPresenterKind.CompactOverlay);
                userXamlType.AddEnumValue("FullScreen", global::Microsoft.UI.Windowing.AppWindowPresenterKind.FullScreen);
                userXamlType.AddEnumValue("Overlapped", global::Microsoft.UI.Windowing.AppWindowPresenterKind.Overlapped);
                xamlType = userXamlType;
                break;
                case 95:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Object"))
                    {
                        StaticInitializer = StaticInitializer_95_SystemBackdrop,
                    }; 
                userXamlType.SetIsReturnTypeStub();
                xamlType = userXamlType;
                break;
                case 96:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentControl"))
                    {
                        Activator = Activate_96_NavigationView,
                        StaticInitializer = StaticInitializer_96_NavigationView,
                    }; 
                userXamlType.AddMemberName("PaneDisplayMode");
                userXamlType.AddMemberName("IsBackButtonVisible");
                userXamlType.AddMemberName("IsSettingsVisible");
                userXamlType.AddMemberName("IsPaneToggleButtonVisible");
                userXamlType.AddMemberName("AlwaysShowHeader");
                userXamlType.AddMemberName("IsTitleBarAutoPaddingEnabled");
                userXamlType.AddMemberName("OpenPaneLength");
                userXamlType.AddMemberName("CompactPaneLength");
                userXamlType.AddMemberName("IsPaneOpen");
                userXamlType.AddMemberName("MenuItems");
                userXamlType.AddMemberName("FooterMenuItems");
                userXamlType.AddMemberName("PaneFooter");
                userXamlType.AddMemberName("AutoSuggestBox");
                userXamlType.AddMemberName("CompactModeThresholdWidth");
                userXamlType.AddMemberName("ContentOverlay");
                userXamlType.AddMemberName("DisplayMode");
                userXamlType.AddMemberName("ExpandedModeThresholdWidth");
                userXamlType.AddMemberName("FooterMenuItemsSource");
                userXamlType.AddMemberName("Header");
                userXamlType.AddMemberName("HeaderTemplate");
                userXamlType.AddMemberName("IsBackEnabled");
                userXamlType.AddMemberName("IsPaneVisible");
                userXamlType.AddMemberName("MenuItemContainerStyle");
                userXamlType.AddMemberName("MenuItemContainerStyleSelector");
                userXamlType.AddMemberName("MenuItemTemplate");
                userXamlType.AddMemberName("MenuItemTemplateSelector");
                userXamlType.AddMemberName("MenuItemsSource");
                userXamlType.AddMemberName("OverflowLabelMode");
                userXamlType.AddMemberName("PaneCustomContent");
                userXamlType.AddMemberName("PaneHeader");
                userXamlType.AddMemberName("PaneTitle");
                userXamlType.AddMemberName("PaneToggleButtonStyle");
                userXamlType.AddMemberName("SelectedItem");
                userXamlType.AddMemberName("SelectionFollowsFocus");
                userXamlType.AddMemberName("SettingsItem");
                userXamlType.AddMemberName("ShoulderNavigationEnabled");
                userXamlType.AddMemberName("TemplateSettings");
                xamlType = userXamlType;
                break;
                case 97:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("System.Enum"))
                    {
                        StaticInitializer = StaticInitializer_97_NavigationViewPaneDisplayMode,
                    }; 
                userXamlType.AddEnumValue("Auto", global::Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode.Auto);
                userXamlType.AddEnumValue("Left", global::Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode.Left);
                userXamlType.AddEnumValue("Top", global::Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode.Top);
                userXamlType.AddEnumValue("LeftCompact", global::Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode.LeftCompact);
                userXamlType.AddEnumValue("LeftMinimal", global::Microsoft.UI.Xaml.Controls.NavigationViewPaneDisplayMode.LeftMinimal);
                xamlType = userXamlType;
                break;
                case 98:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("System.Enum"))
                    {
                        StaticInitializer = StaticInitializer_98_NavigationViewBackButtonVisible,
                    }; 
                userXamlType.AddEnumValue("Collapsed", global::Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible.Collapsed);
                userXamlType.AddEnumValue("Visible", global::Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible.Visible);
                userXamlType.AddEnumValue("Auto", global::Microsoft.UI.Xaml.Controls.NavigationViewBackButtonVisible.Auto);
                xamlType = userXamlType;
                break;
                case 99:
                userXamlType = new XamlUserType(this, typeName, userType, null)
                {
                    StaticInitializer = StaticInitializer_99_IList,
                }; 
                userXamlType.CollectionAdd = VectorAdd_99_IList;
                userXamlType.SetIsReturnTypeStub();
                xamlType = userXamlType;
                break;
                case 100:
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
                case 101:
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
                case 102:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("System.Enum"))
                    {
                        StaticInitializer = StaticInitializer_102_NavigationViewDisplayMode,
                    }; 
                userXamlType.AddEnumValue("Minimal", global::Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode.Minimal);
                userXamlType.AddEnumValue("Compact", global::Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode.Compact);
                userXamlType.AddEnumValue("Expanded", global::Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode.Expanded);
                xamlType = userXamlType;
                break;
                case 103:
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
                case 104:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("System.Enum"))
                    {
                        StaticInitializer = StaticInitializer_104_NavigationViewOverflowLabelMode,
                    }; 
                userXamlType.AddEnumValue("MoreLabel", global::Microsoft.UI.Xaml.Controls.NavigationViewOverflowLabelMode.MoreLabel);
                userXamlType.AddEnumValue("NoLabel", global::Microsoft.UI.Xaml.Controls.NavigationViewOverflowLabelMode.NoLabel);
                xamlType = userXamlType;
                break;
                case 105:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("System.Enum"))
                    {
                        StaticInitializer = StaticInitializer_105_NavigationViewSelectionFollowsFocus,
                    }; 
                userXamlType.AddEnumValue("Disabled", global::Microsoft.UI.Xaml.Controls.NavigationViewSelectionFollowsFocus.Disabled);
                userXamlType.AddEnumValue("Enabled", global::Microsoft.UI.Xaml.Controls.NavigationViewSelectionFollowsFocus.Enabled);
                xamlType = userXamlType;
                break;
                case 106:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("System.Enum"))
                    {
                        StaticInitializer = StaticInitializer_106_NavigationViewShoulderNavigationEnabled,
                    }; 
                userXamlType.AddEnumValue("WhenSelectionFollowsFocus", global::Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled.WhenSelectionFollowsFocus);
                userXamlType.AddEnumValue("Always", global::Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled.Always);
                userXamlType.AddEnumValue("Never", global::Microsoft.UI.Xaml.Controls.NavigationViewShoulderNavigationEnabled.Never);
                xamlType = userXamlType;
                break;
                case 107:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"))
                    {
                        StaticInitializer = StaticInitializer_107_NavigationViewTemplateSettings,
                    }; 
                userXamlType.SetIsReturnTypeStub();
                xamlType = userXamlType;
                break;
                case 108:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.Controls.NavigationViewItemBase"))
                    {
                        Activator = Activate_108_NavigationViewItem,
                        StaticInitializer = StaticInitializer_108_NavigationViewItem,
                    }; 
                userXamlType.AddMemberName("Icon");
                userXamlType.AddMemberName("CompactPaneLength");
                userXamlType.AddMemberName("HasUnrealizedChildren");
                userXamlType.AddMemberName("InfoBadge");
                userXamlType.AddMemberName("IsChildSelected");
                userXamlType.AddMemberName("IsExpanded");
                userXamlType.AddMemberName("MenuItems");
                userXamlType.AddMemberName("MenuItemsSource");
                userXamlType.AddMemberName("SelectsOnInvoked");
                xamlType = userXamlType;
                break;
                case 109:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.Controls.ContentControl"))
                    {
                        StaticInitializer = StaticInitializer_109_NavigationViewItemBase,
                    }; 
                userXamlType.AddMemberName("IsSelected");
                xamlType = userXamlType;
                break;
                case 110:
                xamlType = new XamlSystemBaseType(typeName, userType);
                break;
                case 111:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.Controls.Control"))
                    {
                        StaticInitializer = StaticInitializer_111_InfoBadge,
                    }; 
                userXamlType.SetIsReturnTypeStub();
                xamlType = userXamlType;
                break;
                case 112:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.Controls.IconElement"))
                    {
                        Activator = Activate_112_AnimatedIcon,
                        StaticInitializer = StaticInitializer_112_AnimatedIcon,
                    }; 
                userXamlType.SetContentPropertyName("Microsoft.UI.Xaml.Controls.AnimatedIcon.Source");
                userXamlType.AddMemberName("Source");
                userXamlType.AddMemberName("FallbackIconSource");
                userXamlType.AddMemberName("MirroredWhenRightToLeft");
                userXamlType.AddMemberName("State");
                xamlType = userXamlType;
                break;
                case 113:
                userXamlType = new XamlUserType(this, typeName, userType, null)
                {
                    StaticInitializer = StaticInitializer_113_IAnimatedVisualSource2,
                }; 
                userXamlType.SetIsReturnTypeStub();
                xamlType = userXamlType;
                break;
                case 114:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Object"))
                    {
                        Activator = Activate_114_AnimatedGlobalNavigationButtonVisualSource,
                        StaticInitializer = StaticInitializer_114_AnimatedGlobalNavigationButtonVisualSource,
                    }; 
                userXamlType.AddMemberName("Markers");
                xamlType = userXamlType;
                break;
                case 115:
                userXamlType = new XamlUserType(this, typeName, userType, null)
                {
                    StaticInitializer = StaticInitializer_115_IReadOnlyDictionary,
                }; 
                userXamlType.SetIsReturnTypeStub();
                xamlType = userXamlType;
                break;
                case 116:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Object"))
                    {
                        Activator = Activate_116_AnimatedBackVisualSource,
                        StaticInitializer = StaticInitializer_116_AnimatedBackVisualSource,
                    }; 
                userXamlType.AddMemberName("Markers");
                xamlType = userXamlType;
                break;
                case 117:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("WinUIEx.WindowEx"))
                    {
                        StaticInitializer = StaticInitializer_117_MainWindow,
                    }; 
                userXamlType.SetContentPropertyName("WinUIEx.WindowEx.WindowContent");
                userXamlType.AddMemberName("ViewModel");
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 118:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("CommunityToolkit.Mvvm.ComponentModel.ObservableObject"))
                    {
                        StaticInitializer = StaticInitializer_118_MainWindowViewModel,
                    }; 
                userXamlType.SetIsReturnTypeStub();
                userXamlType.SetIsLocalType();
                xamlType = userXamlType;
                break;
                case 119:
                userXamlType = new XamlUserType(this, typeName, userType, 
                    this.GetXamlTypeByName("Microsoft.UI.Xaml.DependencyObject"))
                    {
                        Activator = Activate_119_TreeViewNode,
                        StaticInitializer = StaticInitializer_119_TreeViewNode,
                    }; 
                userXamlType.AddMemberName("Children");
                userXamlType.AddMemberName("Content");
                userXamlType.AddMemberName("Depth");
                userXamlType.AddMemberName("HasChildren");
                userXamlType.AddMemberName("HasUnrealizedChildren");
                userXamlType.AddMemberName("IsExpanded");
                userXamlType.AddMemberName("Parent");
                userXamlType.SetIsBindable();
                xamlType = userXamlType;
                break;
                case 120:
                userXamlType = new XamlUserType(this, typeName, userType, null)
                {
                    StaticInitializer = StaticInitializer_120_IList,
                }; 
                userXamlType.CollectionAdd = VectorAdd_120_IList;
                userXamlType.SetIsReturnTypeStub();
                xamlType = userXamlType;
                break;
            }
            return xamlType;
        }
    }
}
