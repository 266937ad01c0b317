using System.Linq;
using UnityEngine;

/// <summary>The inspector values of the reward and service dialogs: the rows and sprite arrays their code indexes.</summary>
public static partial class Host
{
    static Sprite[] Sprites(Component c, int n) => Enumerable.Range(0, n).Select(i => new Sprite { name = c.GetType().Name + i }).ToArray();

    static partial void InspectorDialogs(Component c)
    {
        if (c is SignDlg sign)
            Set(sign, "items", Enumerable.Range(1, 7).Select(i => Blank.Child(sign.gameObject, "Day" + i, typeof(DailyItem)).GetComponent<DailyItem>()).ToList());
        else if (c is TurntableDlg turntable) Set(turntable, "sprites", Sprites(c, 16));
        else if (c is AchieveItem achieve) Set(achieve, "sprites", Sprites(c, 2));
        else if (c is ListingDlg listing) Set(listing, "sprites", Sprites(c, 4));
        else if (c is NoticeDlg notice) Set(notice, "sprites", Sprites(c, 13));
        else if (c is TipDlg tip) Set(tip, "sprites", Sprites(c, 4));
    }
}
