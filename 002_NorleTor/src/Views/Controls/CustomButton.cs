/*
 * Button that drops to 20% opacity while disabled and returns to full opacity when enabled, by
 * reacting to its own property-change notifications.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;

namespace NorleTor.Views.Controls;

/// <summary>
/// Any Opacity set elsewhere is overwritten each time IsEnabled changes, since the override assigns
/// it unconditionally.
/// </summary>
public class CustomButton : Button
{
    /// <summary>
    /// IsEnabledプロパティの値が変更されたときに実行。
    /// </summary>
    protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string? propertyName = null)
    {
        // 基本 OnPropertyChanged は実行する。
        // なぜかこれをしないとContentViewが正常描画されない。。。
        base.OnPropertyChanged(propertyName);
        // IsEnabledプロパティが変更された場合
        if (String.Equals(propertyName, "IsEnabled"))
        {
            // Opacity（透明度）に値を設定
            // IsEnabled=trueの場合は 1 で変化なし。
            // IsEnabled=falseの場合は 0.2 に設定することで、グレーアウトしたように見せかける。
            Opacity = (IsEnabled ? 1 : 0.2);
        }
    }

}
