/*
 * Shows a short tip image. It picks one of four sprites from the key string and the language,
 * draws above other dialogs at sorting order 6 and closes itself after one second.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipDlg : BaseDlg
{
    [SerializeField] Image sp;
    /// <summary>
    /// Indexes 0 and 1 hold the non-English images for the two keys, and 2 and 3 hold the English
    /// ones.
    /// </summary>
    [SerializeField] Sprite[] sprites;
    
    public override void OnShow(object obj)
    {
        base.OnShow(obj);

        // The argument is cast to string, so it must be a string or null. Any other key leaves the
        // previous sprite in place.
        if ((string)obj == "4台战机")
        {
            if (MonoSingleton<LocalizationManager>.Instance.isEnglish)
            {
                sp.sprite = sprites[2];
            }
            else
            {
                sp.sprite = sprites[0];
            }
            // Resizes the image to the chosen sprite's own pixel size.
            sp.SetNativeSize();
        }
        else if ((string)obj == "5倍收益60s")
        {
            if (MonoSingleton<LocalizationManager>.Instance.isEnglish)
            {
                sp.sprite = sprites[3];
            }
            else
            {
                sp.sprite = sprites[1];
            }
            sp.SetNativeSize();
        }

        transform.GetComponent<Canvas>().sortingOrder = 6;
        
        // Calls OnHide by name one second after showing.
        Invoke(nameof(OnHide), 1);
    }
    
    public override void OnHide()
    {
        base.OnHide();
        
        transform.GetComponent<Canvas>().sortingOrder = 6;
    }
}
