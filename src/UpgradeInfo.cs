/*
 * Serializable pairing of an upgrade type with its toggle and upgrade.
 */
using System;
using Constants;

[Serializable]
public class UpgradeInfo
{
    public UpgradeType type;
    public ToggleSelect toggle;
    public BaseUpgrade upgrade;
}
