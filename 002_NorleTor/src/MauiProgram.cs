/*
 * Builds the MAUI app with App as the application class. It registers the AdMob plugin, SkiaSharp
 * views and the game touch effect, and adds two OpenSans fonts under short alias names.
 */
using NorleTor.Effects;

using Plugin.MauiMTAdmob;
using SkiaSharp.Views.Maui.Controls.Hosting;

namespace NorleTor
{
    public static class MauiProgram
    {
        public static MauiApp CreateMauiApp()
        {
            var builder = MauiApp.CreateBuilder();
            builder.UseMauiApp<App>()
                    .UseMauiMTAdmob()
                    .UseSkiaSharp()
                    .ConfigureEffects(effects =>
                    {
                        // Maps the shared GameTouchEffect to its platform implementation, so
                        // attaching the effect to an element creates the platform handler.
                        effects.Add<GameTouchEffect, GamePlatformTouchEffect>();
                    })
                    .ConfigureFonts(fonts =>
                    {
                        fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                        fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
                    });

            return builder.Build();
        }
    }
}
