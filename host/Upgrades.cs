using UnityEngine;

/// <summary>The inspector values of the upgrade panels and the economy dialogs: the sprite arrays their code indexes.</summary>
public static partial class Host
{
    static partial void InspectorUpgrades(Component c)
    {
        if (c is UpgradeWingman wingman) Set(wingman, "sprites", Sprites(c, 3));
        else if (c is CoinDlg || c is EnergyDlg) Set(c, "sprites", Sprites(c, 2));
    }
}
