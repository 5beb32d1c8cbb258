using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Markup;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;
using SolviVan.UI.Controls;
using SolviVan.UI.Views.Dialogs;
using SolviVan.UI.Views.Pages;
using System.CodeDom.Compiler;
namespace GalveVo.GalveVo_XamlTypeInfo {
    #nullable enable
    internal partial class XamlTypeInfoProvider
    {
        
        private global::System.Collections.Generic.List<global::Microsoft.UI.Xaml.Markup.IXamlMetadataProvider> OtherProviders
        {
            get
            {
                if (_otherProviders is null)
                {
                    _otherProviders = new global::System.Collections.Generic.List<global::Microsoft.UI.Xaml.Markup.IXamlMetadataProvider>();
                    global::Microsoft.UI.Xaml.Markup.IXamlMetadataProvider xamlTypeInfoProvider = new global::Microsoft.UI.Xaml.XamlTypeInfo.XamlControlsXamlMetaDataProvider();
                    _otherProviders.Add(xamlTypeInfoProvider);
                    xamlTypeInfoProvider = new global::WinUIEx.WinUIEx_XamlTypeInfo.XamlMetaDataProvider();
                    _otherProviders.Add(xamlTypeInfoProvider);
                }
                return _otherProviders;
            }
        }
        
        private global::Microsoft.UI.Xaml.Markup.IXamlType CheckOtherMetadataProvidersForName(string typeName)
        {
            global::Microsoft.UI.Xaml.Markup.IXamlType xamlType = null;
            global::Microsoft.UI.Xaml.Markup.IXamlType xamlType2 = null;
            foreach (global::Microsoft.UI.Xaml.Markup.IXamlMetadataProvider provider in OtherProviders)
            {
                xamlType = provider.GetXamlType(typeName);
                if (xamlType != null)
                {
                    if (xamlType.IsConstructible)
                    {
                        return xamlType;
                    }
                    xamlType2 = xamlType;
                }
            }
            return xamlType2;
        }
        
        private global::Microsoft.UI.Xaml.Markup.IXamlType CheckOtherMetadataProvidersForType(global::System.Type type)
        {
            global::Microsoft.UI.Xaml.Markup.IXamlType xamlType = null;
            global::Microsoft.UI.Xaml.Markup.IXamlType xamlType2 = null;
            foreach (global::Microsoft.UI.Xaml.Markup.IXamlMetadataProvider provider in OtherProviders)
            {
                xamlType = provider.GetXamlType(type);
                if (xamlType != null)
                {
                    if (xamlType.IsConstructible)
                    {
                        return xamlType;
                    }
                    xamlType2 = xamlType;
                }
            }
            return xamlType2;
        }
        // Property Getters
        private global::System.Object get_0_XamlControlsResources_UseCompactResources(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.XamlControlsResources)instance).UseCompactResources; }
        // Property Setters
        
        private void set_0_XamlControlsResources_UseCompactResources(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.XamlControlsResources)instance).UseCompactResources = (global::System.Boolean)Value;  }
        // Property Getters
        private global::System.Object get_1_SlidingCapsuleSwitch_ItemsSource(global::System.Object instance) { return ((global::SolviVan.UI.Controls.SlidingCapsuleSwitch)instance).ItemsSource; }
        
        // Property Setters
        
        private void set_1_SlidingCapsuleSwitch_ItemsSource(global::System.Object instance, global::System.Object Value) { ((global::SolviVan.UI.Controls.SlidingCapsuleSwitch)instance).ItemsSource = (global::System.Collections.IEnumerable)Value;  }
        // Property Getters
        private global::System.Object get_2_SlidingCapsuleSwitch_SelectedIndex(global::System.Object instance) { return ((global::SolviVan.UI.Controls.SlidingCapsuleSwitch)instance).SelectedIndex; }
        
        // Property Setters
        
        private void set_2_SlidingCapsuleSwitch_SelectedIndex(global::System.Object instance, global::System.Object Value) { ((global::SolviVan.UI.Controls.SlidingCapsuleSwitch)instance).SelectedIndex = (global::System.Int32)Value;  }
        // Property Getters
        private global::System.Object get_3_SlidingCapsuleSwitch_SelectedItem(global::System.Object instance) { return ((global::SolviVan.UI.Controls.SlidingCapsuleSwitch)instance).SelectedItem; }
        // Property Setters
        
        private void set_3_SlidingCapsuleSwitch_SelectedItem(global::System.Object instance, global::System.Object Value) { ((global::SolviVan.UI.Controls.SlidingCapsuleSwitch)instance).SelectedItem = Value;  }
        // Property Getters
        private global::System.Object get_4_SlidingCapsuleSwitch_ItemCornerRadius(global::System.Object instance) { return ((global::SolviVan.UI.Controls.SlidingCapsuleSwitch)instance).ItemCornerRadius; }
        
        // Property Setters
        
        private void set_4_SlidingCapsuleSwitch_ItemCornerRadius(global::System.Object instance, global::System.Object Value) { ((global::SolviVan.UI.Controls.SlidingCapsuleSwitch)instance).ItemCornerRadius = (global::Microsoft.UI.Xaml.CornerRadius)Value;  }
        // Property Getters
        private global::System.Object get_5_SlidingCapsuleSwitch_ItemWidth(global::System.Object instance) { return ((global::SolviVan.UI.Controls.SlidingCapsuleSwitch)instance).ItemWidth; }
        
        // Property Setters
        
        private void set_5_SlidingCapsuleSwitch_ItemWidth(global::System.Object instance, global::System.Object Value) { ((global::SolviVan.UI.Controls.SlidingCapsuleSwitch)instance).ItemWidth = (global::System.Double)Value;  }
        // Property Getters
        private global::System.Object get_6_SlidingCapsuleSwitch_ItemHeight(global::System.Object instance) { return ((global::SolviVan.UI.Controls.SlidingCapsuleSwitch)instance).ItemHeight; }
        
        // Property Setters
        
        private void set_6_SlidingCapsuleSwitch_ItemHeight(global::System.Object instance, global::System.Object Value) { ((global::SolviVan.UI.Controls.SlidingCapsuleSwitch)instance).ItemHeight = (global::System.Double)Value;  }
        // Property Getters
        private global::System.Object get_7_SlidingCapsuleSwitch_ItemSpacing(global::System.Object instance) { return ((global::SolviVan.UI.Controls.SlidingCapsuleSwitch)instance).ItemSpacing; }
        
        // Property Setters
        
        private void set_7_SlidingCapsuleSwitch_ItemSpacing(global::System.Object instance, global::System.Object Value) { ((global::SolviVan.UI.Controls.SlidingCapsuleSwitch)instance).ItemSpacing = (global::System.Double)Value;  }
        // Property Getters
        private global::System.Object get_8_SlidingCapsuleSwitch_SwitchPadding(global::System.Object instance) { return ((global::SolviVan.UI.Controls.SlidingCapsuleSwitch)instance).SwitchPadding; }
        
        // Property Setters
        
        private void set_8_SlidingCapsuleSwitch_SwitchPadding(global::System.Object instance, global::System.Object Value) { ((global::SolviVan.UI.Controls.SlidingCapsuleSwitch)instance).SwitchPadding = (global::Microsoft.UI.Xaml.Thickness)Value;  }
        // Property Getters
        private global::System.Object get_9_SlidingCapsuleSwitch_PillBrush(global::System.Object instance) { return ((global::SolviVan.UI.Controls.SlidingCapsuleSwitch)instance).PillBrush; }
        
        // Property Setters
        
        private void set_9_SlidingCapsuleSwitch_PillBrush(global::System.Object instance, global::System.Object Value) { ((global::SolviVan.UI.Controls.SlidingCapsuleSwitch)instance).PillBrush = (global::Microsoft.UI.Xaml.Media.Brush)Value;  }
        // Property Getters
        private global::System.Object get_10_SlidingCapsuleSwitch_SelectionChangedCommand(global::System.Object instance) { return ((global::SolviVan.UI.Controls.SlidingCapsuleSwitch)instance).SelectionChangedCommand; }
        
        // Property Setters
        
        private void set_10_SlidingCapsuleSwitch_SelectionChangedCommand(global::System.Object instance, global::System.Object Value) { ((global::SolviVan.UI.Controls.SlidingCapsuleSwitch)instance).SelectionChangedCommand = (global::System.Windows.Input.ICommand)Value;  }
        // Property Getters
        private global::System.Object get_11_SlidingCapsuleSwitch_IconWidth(global::System.Object instance) { return ((global::SolviVan.UI.Controls.SlidingCapsuleSwitch)instance).IconWidth; }
        
        // Property Setters
        
        private void set_11_SlidingCapsuleSwitch_IconWidth(global::System.Object instance, global::System.Object Value) { ((global::SolviVan.UI.Controls.SlidingCapsuleSwitch)instance).IconWidth = (global::System.Double)Value;  }
        // Property Getters
        private global::System.Object get_12_SlidingCapsuleSwitch_IconHeight(global::System.Object instance) { return ((global::SolviVan.UI.Controls.SlidingCapsuleSwitch)instance).IconHeight; }
        
        // Property Setters
        
        private void set_12_SlidingCapsuleSwitch_IconHeight(global::System.Object instance, global::System.Object Value) { ((global::SolviVan.UI.Controls.SlidingCapsuleSwitch)instance).IconHeight = (global::System.Double)Value;  }
        // Property Getters
        private global::System.Object get_13_Thickness_Left(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Thickness)instance).Left; }
        
        // Property Setters
        
        private void set_13_Thickness_Left(global::System.Object instance, global::System.Object Value) { global::Microsoft.UI.Xaml.Thickness unboxResult = ((global::Microsoft.UI.Xaml.Thickness)instance);unboxResult.Left = (global::System.Double)Value;  }
        // Property Getters
        private global::System.Object get_14_Thickness_Top(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Thickness)instance).Top; }
        
        // Property Setters
        
        private void set_14_Thickness_Top(global::System.Object instance, global::System.Object Value) { global::Microsoft.UI.Xaml.Thickness unboxResult = ((global::Microsoft.UI.Xaml.Thickness)instance);unboxResult.Top = (global::System.Double)Value;  }
        // Property Getters
        private global::System.Object get_15_Thickness_Right(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Thickness)instance).Right; }
        
        // Property Setters
        
        private void set_15_Thickness_Right(global::System.Object instance, global::System.Object Value) { global::Microsoft.UI.Xaml.Thickness unboxResult = ((global::Microsoft.UI.Xaml.Thickness)instance);unboxResult.Right = (global::System.Double)Value;  }
        // Property Getters
        private global::System.Object get_16_Thickness_Bottom(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Thickness)instance).Bottom; }
        
        // Property Setters
        
        private void set_16_Thickness_Bottom(global::System.Object instance, global::System.Object Value) { global::Microsoft.UI.Xaml.Thickness unboxResult = ((global::Microsoft.UI.Xaml.Thickness)instance);unboxResult.Bottom = (global::System.Double)Value;  }
        // Property Getters
        private global::System.Object get_17_CornerRadius_TopLeft(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.CornerRadius)instance).TopLeft; }
        
        // Property Setters
        
        private void set_17_CornerRadius_TopLeft(global::System.Object instance, global::System.Object Value) { global::Microsoft.UI.Xaml.CornerRadius unboxResult = ((global::Microsoft.UI.Xaml.CornerRadius)instance);unboxResult.TopLeft = (global::System.Double)Value;  }
        // Property Getters
        private global::System.Object get_18_CornerRadius_TopRight(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.CornerRadius)instance).TopRight; }
        
        // Property Setters
        
        private void set_18_CornerRadius_TopRight(global::System.Object instance, global::System.Object Value) { global::Microsoft.UI.Xaml.CornerRadius unboxResult = ((global::Microsoft.UI.Xaml.CornerRadius)instance);unboxResult.TopRight = (global::System.Double)Value;  }
        // Property Getters
        private global::System.Object get_19_CornerRadius_BottomRight(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.CornerRadius)instance).BottomRight; }
        
        // Property Setters
        
        private void set_19_CornerRadius_BottomRight(global::System.Object instance, global::System.Object Value) { global::Microsoft.UI.Xaml.CornerRadius unboxResult = ((global::Microsoft.UI.Xaml.CornerRadius)instance);unboxResult.BottomRight = (global::System.Double)Value;  }
        // Property Getters
        private global::System.Object get_20_CornerRadius_BottomLeft(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.CornerRadius)instance).BottomLeft; }
        
        // Property Setters
        
        private void set_20_CornerRadius_BottomLeft(global::System.Object instance, global::System.Object Value) { global::Microsoft.UI.Xaml.CornerRadius unboxResult = ((global::Microsoft.UI.Xaml.CornerRadius)instance);unboxResult.BottomLeft = (global::System.Double)Value;  }
        // Property Getters
        private global::System.Object get_21_InfoBar_Content(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).Content; }
        // Property Setters
        
        private void set_21_InfoBar_Content(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).Content = (global::System.Object)Value;  }
        // Property Getters
        private global::System.Object get_22_InfoBar_IsOpen(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).IsOpen; }
        
        // Property Setters
        
        private void set_22_InfoBar_IsOpen(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).IsOpen = (global::System.Boolean)Value;  }
        // Property Getters
        private global::System.Object get_23_InfoBar_IsClosable(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).IsClosable; }
        
        // Property Setters
        
        private void set_23_InfoBar_IsClosable(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).IsClosable = (global::System.Boolean)Value;  }
        // Property Getters
        private global::System.Object get_24_InfoBar_Severity(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).Severity; }
        
        // Property Setters
        
        private void set_24_InfoBar_Severity(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).Severity = (global::Microsoft.UI.Xaml.Controls.InfoBarSeverity)Value;  }
        // Property Getters
        private global::System.Object get_25_InfoBar_ActionButton(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).ActionButton; }
        
        // Property Setters
        
        private void set_25_InfoBar_ActionButton(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).ActionButton = (global::Microsoft.UI.Xaml.Controls.Primitives.ButtonBase)Value;  }
        // Property Getters
        private global::System.Object get_26_InfoBar_CloseButtonCommand(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).CloseButtonCommand; }
        
        // Property Setters
        
        private void set_26_InfoBar_CloseButtonCommand(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).CloseButtonCommand = (global::System.Windows.Input.ICommand)Value;  }
        // Property Getters
        private global::System.Object get_27_InfoBar_CloseButtonCommandParameter(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).CloseButtonCommandParameter; }
        
        // Property Setters
        
        private void set_27_InfoBar_CloseButtonCommandParameter(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).CloseButtonCommandParameter = (global::System.Object)Value;  }
        // Property Getters
        private global::System.Object get_28_InfoBar_CloseButtonStyle(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).CloseButtonStyle; }
        
        // Property Setters
        
        private void set_28_InfoBar_CloseButtonStyle(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).CloseButtonStyle = (global::Microsoft.UI.Xaml.Style)Value;  }
        // Property Getters
        private global::System.Object get_29_InfoBar_ContentTemplate(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).ContentTemplate; }
        
        // Property Setters
        
        private void set_29_InfoBar_ContentTemplate(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).ContentTemplate = (global::Microsoft.UI.Xaml.DataTemplate)Value;  }
        // Property Getters
        private global::System.Object get_30_InfoBar_IconSource(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).IconSource; }
        
        // Property Setters
        
        private void set_30_InfoBar_IconSource(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).IconSource = (global::Microsoft.UI.Xaml.Controls.IconSource)Value;  }
        // Property Getters
        private global::System.Object get_31_InfoBar_IsIconVisible(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).IsIconVisible; }
        
        // Property Setters
        
        private void set_31_InfoBar_IsIconVisible(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).IsIconVisible = (global::System.Boolean)Value;  }
        // Property Getters
        private global::System.Object get_32_InfoBar_Message(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).Message; }
        
        // Property Setters
        
        private void set_32_InfoBar_Message(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).Message = (global::System.String)Value;  }
        // Property Getters
        private global::System.Object get_33_InfoBar_TemplateSettings(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).TemplateSettings; }
        
        // Property Getters
        private global::System.Object get_34_InfoBar_Title(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).Title; }
        
        // Property Setters
        
        private void set_34_InfoBar_Title(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.InfoBar)instance).Title = (global::System.String)Value;  }
        // Property Getters
        private global::System.Object get_35_ProgressRing_IsActive(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.ProgressRing)instance).IsActive; }
        
        // Property Setters
        
        private void set_35_ProgressRing_IsActive(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.ProgressRing)instance).IsActive = (global::System.Boolean)Value;  }
        // Property Getters
        private global::System.Object get_36_ProgressRing_IsIndeterminate(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.ProgressRing)instance).IsIndeterminate; }
        
        // Property Setters
        
        private void set_36_ProgressRing_IsIndeterminate(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.ProgressRing)instance).IsIndeterminate = (global::System.Boolean)Value;  }
        // Property Getters
        private global::System.Object get_37_ProgressRing_Maximum(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.ProgressRing)instance).Maximum; }
        
        // Property Setters
        
        private void set_37_ProgressRing_Maximum(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.ProgressRing)instance).Maximum = (global::System.Double)Value;  }
        // Property Getters
        private global::System.Object get_38_ProgressRing_Minimum(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.ProgressRing)instance).Minimum; }
        
        // Property Setters
        
        private void set_38_ProgressRing_Minimum(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.ProgressRing)instance).Minimum = (global::System.Double)Value;  }
        // Property Getters
        private global::System.Object get_39_ProgressRing_TemplateSettings(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.ProgressRing)instance).TemplateSettings; }
        
        // Property Getters
        private global::System.Object get_40_ProgressRing_Value(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.ProgressRing)instance).Value; }
        
        // Property Setters
        
        private void set_40_ProgressRing_Value(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.ProgressRing)instance).Value = (global::System.Double)Value;  }
        // Property Getters
        private global::System.Object get_41_MelvotroConfirmDialog_Confirmed(global::System.Object instance) { return ((global::SolviVan.UI.Views.Dialogs.MelvotroConfirmDialog)instance).Confirmed; }
        // Property Getters
        private global::System.Object get_42_UltralowServerSelectionDialog_SelectedServer(global::System.Object instance) { return ((global::SolviVan.UI.Views.Dialogs.UltralowServerSelectionDialog)instance).SelectedServer; }
        // Property Getters
        private global::System.Object get_43_UltralowServerSelectionDialog_IsConfirmed(global::System.Object instance) { return ((global::SolviVan.UI.Views.Dialogs.UltralowServerSelectionDialog)instance).IsConfirmed; }
        // Property Getters
        private global::System.Object get_44_ProgressBar_IsIndeterminate(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.ProgressBar)instance).IsIndeterminate; }
        
        // Property Setters
        
        private void set_44_ProgressBar_IsIndeterminate(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.ProgressBar)instance).IsIndeterminate = (global::System.Boolean)Value;  }
        // Property Getters
        private global::System.Object get_45_ProgressBar_ShowError(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.ProgressBar)instance).ShowError; }
        
        // Property Setters
        
        private void set_45_ProgressBar_ShowError(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.ProgressBar)instance).ShowError = (global::System.Boolean)Value;  }
        // Property Getters
        private global::System.Object get_46_ProgressBar_ShowPaused(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.ProgressBar)instance).ShowPaused; }
        
        // Property Setters
        
        private void set_46_ProgressBar_ShowPaused(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.ProgressBar)instance).ShowPaused = (global::System.Boolean)Value;  }
        // Property Getters
        private global::System.Object get_47_ProgressBar_TemplateSettings(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.ProgressBar)instance).TemplateSettings; }
        // Property Getters
        private global::System.Object get_48_UpdateAvailableDialog_UserDismissed(global::System.Object instance) { return ((global::SolviVan.UI.Views.Dialogs.UpdateAvailableDialog)instance).UserDismissed; }
        // Property Getters
        private global::System.Object get_49_AboutPage_ViewModel(global::System.Object instance) { return ((global::SolviVan.UI.Views.Pages.AboutPage)instance).ViewModel; }
        // Property Getters
        private global::System.Object get_50_MarkdownTextBlock_Text(global::System.Object instance) { return ((global::SolviVan.UI.Controls.MarkdownTextBlock)instance).Text; }
        
        // Property Setters
        
        private void set_50_MarkdownTextBlock_Text(global::System.Object instance, global::System.Object Value) { ((global::SolviVan.UI.Controls.MarkdownTextBlock)instance).Text = (global::System.String)Value;  }
        // Property Getters
        private global::System.Object get_51_MarkdownTextBlock_IsTextSelectionEnabled(global::System.Object instance) { return ((global::SolviVan.UI.Controls.MarkdownTextBlock)instance).IsTextSelectionEnabled; }
        
        // Property Setters
        
        private void set_51_MarkdownTextBlock_IsTextSelectionEnabled(global::System.Object instance, global::System.Object Value) { ((global::SolviVan.UI.Controls.MarkdownTextBlock)instance).IsTextSelectionEnabled = (global::System.Boolean)Value;  }
        // Property Getters
        private global::System.Object get_52_MarkdownTextBlock_TextWrapping(global::System.Object instance) { return ((global::SolviVan.UI.Controls.MarkdownTextBlock)instance).TextWrapping; }
        
        // Property Setters
        
        private void set_52_MarkdownTextBlock_TextWrapping(global::System.Object instance, global::System.Object Value) { ((global::SolviVan.UI.Controls.MarkdownTextBlock)instance).TextWrapping = (global::Microsoft.UI.Xaml.TextWrapping)Value;  }
        // Property Getters
        private global::System.Object get_53_AiOptimizerPage_ViewModel(global::System.Object instance) { return ((global::SolviVan.UI.Views.Pages.AiOptimizerPage)instance).ViewModel; }
        // Property Getters
        private global::System.Object get_54_AppHubPage_ViewModel(global::System.Object instance) { return ((global::SolviVan.UI.Views.Pages.AppHubPage)instance).ViewModel; }
        // Property Getters
        private global::System.Object get_55_Expander_IsExpanded(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.Expander)instance).IsExpanded; }
        
        // Property Setters
        
        private void set_55_Expander_IsExpanded(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.Expander)instance).IsExpanded = (global::System.Boolean)Value;  }
        // Property Getters
        private global::System.Object get_56_Expander_Header(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.Expander)instance).Header; }
        
        // Property Setters
        
        private void set_56_Expander_Header(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.Expander)instance).Header = (global::System.Object)Value;  }
        // Property Getters
        private global::System.Object get_57_Expander_ExpandDirection(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.Expander)instance).ExpandDirection; }
        
        // Property Setters
        
        private void set_57_Expander_ExpandDirection(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.Expander)instance).ExpandDirection = (global::Microsoft.UI.Xaml.Controls.ExpandDirection)Value;  }
        // Property Getters
        private global::System.Object get_58_Expander_HeaderTemplate(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.Expander)instance).HeaderTemplate; }
        
        // Property Setters
        
        private void set_58_Expander_HeaderTemplate(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.Expander)instance).HeaderTemplate = (global::Microsoft.UI.Xaml.DataTemplate)Value;  }
        // Property Getters
        private global::System.Object get_59_Expander_HeaderTemplateSelector(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.Expander)instance).HeaderTemplateSelector; }
        
        // Property Setters
        
        private void set_59_Expander_HeaderTemplateSelector(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.Expander)instance).HeaderTemplateSelector = (global::Microsoft.UI.Xaml.Controls.DataTemplateSelector)Value;  }
        // Property Getters
        private global::System.Object get_60_Expander_TemplateSettings(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.Expander)instance).TemplateSettings; }
        // Property Getters
        private global::System.Object get_61_CleanerPage_ViewModel(global::System.Object instance) { return ((global::SolviVan.UI.Views.Pages.CleanerPage)instance).ViewModel; }
        // Property Getters
        private global::System.Object get_62_DashboardPage_ViewModel(global::System.Object instance) { return ((global::SolviVan.UI.Views.Pages.DashboardPage)instance).ViewModel; }
        // Property Getters
        private global::System.Object get_63_DebloaterPage_ViewModel(global::System.Object instance) { return ((global::SolviVan.UI.Views.Pages.DebloaterPage)instance).ViewModel; }
        // Property Getters
        private global::System.Object get_64_DnsPage_ViewModel(global::System.Object instance) { return ((global::SolviVan.UI.Views.Pages.DnsPage)instance).ViewModel; }
        // Property Getters
        private global::System.Object get_65_OptimizerPage_ViewModel(global::System.Object instance) { return ((global::SolviVan.UI.Views.Pages.OptimizerPage)instance).ViewModel; }
        // Property Getters
        private global::System.Object get_66_SettingsPage_ViewModel(global::System.Object instance) { return ((global::SolviVan.UI.Views.Pages.SettingsPage)instance).ViewModel; }
        // Property Getters
        private global::System.Object get_67_StartupServicesPage_ViewModel(global::System.Object instance) { return ((global::SolviVan.UI.Views.Pages.StartupServicesPage)instance).ViewModel; }
        // Property Getters
        private global::System.Object get_68_SystemInfoPage_ViewModel(global::System.Object instance) { return ((global::SolviVan.UI.Views.Pages.SystemInfoPage)instance).ViewModel; }
        // Property Getters
        private global::System.Object get_69_ItemsRepeater_ItemTemplate(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).ItemTemplate; }
        
        // Property Setters
        
        private void set_69_ItemsRepeater_ItemTemplate(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).ItemTemplate = (global::System.Object)Value;  }
        // Property Getters
        private global::System.Object get_70_ItemsRepeater_ItemsSource(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).ItemsSource; }
        
        // Property Setters
        
        private void set_70_ItemsRepeater_ItemsSource(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).ItemsSource = (global::System.Object)Value;  }
        // Property Getters
        private global::System.Object get_71_ItemsRepeater_Layout(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).Layout; }
        
        // Property Setters
        
        private void set_71_ItemsRepeater_Layout(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).Layout = (global::Microsoft.UI.Xaml.Controls.Layout)Value;  }
        // Property Getters
        private global::System.Object get_72_ItemsRepeater_Background(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).Background; }
        
        // Property Setters
        
        private void set_72_ItemsRepeater_Background(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).Background = (global::Microsoft.UI.Xaml.Media.Brush)Value;  }
        // Property Getters
        private global::System.Object get_73_ItemsRepeater_HorizontalCacheLength(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).HorizontalCacheLength; }
        
        // Property Setters
        
        private void set_73_ItemsRepeater_HorizontalCacheLength(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).HorizontalCacheLength = (global::System.Double)Value;  }
        // Property Getters
        private global::System.Object get_74_ItemsRepeater_ItemTransitionProvider(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).ItemTransitionProvider; }
        
        // Property Setters
        
        private void set_74_ItemsRepeater_ItemTransitionProvider(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).ItemTransitionProvider = (global::Microsoft.UI.Xaml.Controls.ItemCollectionTransitionProvider)Value;  }
        // Property Getters
        private global::System.Object get_75_ItemsRepeater_ItemsSourceView(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).ItemsSourceView; }
        // Property Getters
        private global::System.Object get_76_ItemsRepeater_VerticalCacheLength(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).VerticalCacheLength; }
        
        // Property Setters
        
        private void set_76_ItemsRepeater_VerticalCacheLength(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.ItemsRepeater)instance).VerticalCacheLength = (global::System.Double)Value;  }
        // Property Getters
        private global::System.Object get_77_UniformGridLayout_MinItemWidth(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.UniformGridLayout)instance).MinItemWidth; }
        
        // Property Setters
        
        private void set_77_UniformGridLayout_MinItemWidth(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.UniformGridLayout)instance).MinItemWidth = (global::System.Double)Value;  }
        // Property Getters
        private global::System.Object get_78_UniformGridLayout_MinRowSpacing(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.UniformGridLayout)instance).MinRowSpacing; }
        
        // Property Setters
        
        private void set_78_UniformGridLayout_MinRowSpacing(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.UniformGridLayout)instance).MinRowSpacing = (global::System.Double)Value;  }
        // Property Getters
        private global::System.Object get_79_UniformGridLayout_MinColumnSpacing(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.UniformGridLayout)instance).MinColumnSpacing; }
        
        // Property Setters
        
        private void set_79_UniformGridLayout_MinColumnSpacing(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.UniformGridLayout)instance).MinColumnSpacing = (global::System.Double)Value;  }
        // Property Getters
        private global::System.Object get_80_UniformGridLayout_ItemsJustification(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.UniformGridLayout)instance).ItemsJustification; }
        
        // Property Setters
        
        private void set_80_UniformGridLayout_ItemsJustification(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.UniformGridLayout)instance).ItemsJustification = (global::Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsJustification)Value;  }
        // Property Getters
        private global::System.Object get_81_UniformGridLayout_ItemsStretch(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.UniformGridLayout)instance).ItemsStretch; }
        
        // Property Setters
        
        private void set_81_UniformGridLayout_ItemsStretch(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.UniformGridLayout)instance).ItemsStretch = (global::Microsoft.UI.Xaml.Controls.UniformGridLayoutItemsStretch)Value;  }
        // Property Getters
        private global::System.Object get_82_UniformGridLayout_MaximumRowsOrColumns(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.UniformGridLayout)instance).MaximumRowsOrColumns; }
        
        // Property Setters
        
        private void set_82_UniformGridLayout_MaximumRowsOrColumns(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.UniformGridLayout)instance).MaximumRowsOrColumns = (global::System.Int32)Value;  }
        // Property Getters
        private global::System.Object get_83_UniformGridLayout_MinItemHeight(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.UniformGridLayout)instance).MinItemHeight; }
        
        // Property Setters
        
        private void set_83_UniformGridLayout_MinItemHeight(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.UniformGridLayout)instance).MinItemHeight = (global::System.Double)Value;  }
        // Property Getters
        private global::System.Object get_84_UniformGridLayout_Orientation(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.UniformGridLayout)instance).Orientation; }
        
        // Property Setters
        
        private void set_84_UniformGridLayout_Orientation(global::System.Object instance, global::System.Object Value) { ((global::Microsoft.UI.Xaml.Controls.UniformGridLayout)instance).Orientation = (global::Microsoft.UI.Xaml.Controls.Orientation)Value;  }
        // Property Getters
        private global::System.Object get_85_Layout_IndexBasedLayoutOrientation(global::System.Object instance) { return ((global::Microsoft.UI.Xaml.Controls.Layout)instance).IndexBasedLayoutOrientation; }
        // Property Getters
        private global::System.Object get_86_SystemToolsPage_ViewModel(global::System.Object instance) { return ((global::SolviVan.UI.Views.Pages.SystemToolsPage)instance).ViewModel; }
        // Property Getters
        private global::System.Object get_87_UninstallerPage_ViewModel(global::System.Object instance) { return ((global::SolviVan.UI.Views.Pages.UninstallerPage)instance).ViewModel; }
        // Property Getters
        private global::System.Object get_88_WindowEx_WindowContent(global::System.Object instance) { return ((global::WinUIEx.WindowEx)instance).WindowContent; }
        
        // Property Setters
        
        private void set_88_WindowEx_WindowContent(global::System.Object instance, global::System.Object Value) { ((global::WinUIEx.WindowEx)instance).WindowContent = (global::System.Object)Value;  }
    }
}
