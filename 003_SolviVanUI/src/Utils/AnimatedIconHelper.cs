using Microsoft.UI.Xaml.Controls;

namespace SolviVan.UI.Utils;

/// <summary>Drives an AnimatedIcon's visual states from the pointer state of its button.</summary>
public static class AnimatedIconHelper
{
    public static void Attach(Button button, AnimatedIcon icon)
    {
        button.PointerEntered += (_, _) => AnimatedIcon.SetState(icon, "PointerOver");
        button.PointerExited += (_, _) => AnimatedIcon.SetState(icon, "Normal");
        button.PointerPressed += (_, _) => AnimatedIcon.SetState(icon, "Pressed");
        button.PointerReleased += (_, _) => AnimatedIcon.SetState(icon, "Normal");
    }
}
