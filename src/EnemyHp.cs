/*
 * Shows an enemy's hp as 3D digit objects. SetHp turns the number into a short string: small
 * values are written in full, larger ones are cut to one decimal and given a K, M, B, T, P, E, Z,
 * Y or S suffix. Each character is then drawn as a clone of a template from numInfos, laid out
 * left to right. The whole object is scaled so wide texts keep a fixed width. Clones from the
 * previous call are destroyed first, and calls with the value already shown are skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyHp : MonoBehaviour {
    [Serializable]
    public class NumInfo {
        /// <summary>
        /// Template object for one glyph. Clones are made next to it, under its parent, and the
        /// template itself stays hidden.
        /// </summary>
        public GameObject numObj;
        /// <summary>
        /// Horizontal space the glyph takes, used to place each glyph and to size the whole text.
        /// </summary>
        public float width;
        /// <summary>
        /// Text the glyph stands for. GetNumInfo finds a glyph by matching this string.
        /// </summary>
        public string value;
    }

    [SerializeField]
    private List<NumInfo> numInfos;

    /// <summary>
    /// Value currently on display; -1 means nothing has been drawn yet.
    /// </summary>
    private double shownHp = -1;

    /// <summary>
    /// Clones made by the last SetHp call, kept so the next call can destroy them.
    /// </summary>
    private Stack<GameObject> showObjs = new Stack<GameObject>();

	public void SetHp(double hp) {

        // The skip test compares the raw argument, before negatives are clamped, so a negative
        // value is redrawn as 0 each time.
        if (shownHp == hp) {
            return;
        }

        if (hp < 0) {
            hp = 0;
        }

        // Removes every clone of the last draw and hides all templates before building the new
        // text.
        while (showObjs.Count > 0) {
            Destroy(showObjs.Pop());
        }

        foreach (NumInfo item in numInfos) {
            item.numObj.SetActive(false);
        }

        string hpText = string.Empty;
        if (hp < 1000d) {
            hpText = hp.ToString();
        } else if (hp < 1000000d) {
            // K,10^3d
            double scaled = hp / 1000;
            // Keeps characters up to and including the '.', plus one more, so one decimal is
            // shown: 12345 becomes 12.345 and then "12.3K". 12000 gives "12" with no '.', so it
            // shows as "12K".
            bool isStart = false;
            foreach (char item in scaled.ToString()) {
                if (isStart) {
                    hpText += item;
                    break;
                }
                if (item == '.') {
                    isStart = true;
                }
                hpText += item;
            }
            hpText += 'K';
        } else if (hp < 1000000000d) {
            // M, 10^6d
            double scaled = hp / 1000000;
            bool isStart = false;
            foreach (char item in scaled.ToString()) {
                if (isStart) {
                    hpText += item;
                    break;
                }
                if (item == '.') {
                    isStart = true;
                }
                hpText += item;
            }
            hpText += 'M';
        } else if (hp < 1000000000000d) {
            // B, 10^9d
            double scaled = hp / 1000000000;
            bool isStart = false;
            foreach (char item in scaled.ToString()) {
                if (isStart) {
                    hpText += item;
                    break;
                }
                if (item == '.') {
                    isStart = true;
                }
                hpText += item;
            }
            hpText += 'B';
        } else if (hp < 1e15f) {
            // T, 10^12
            double scaled = hp / 1e12f;
            bool isStart = false;
            foreach (char item in scaled.ToString()) {
                if (isStart) {
                    hpText += item;
                    break;
                }
                if (item == '.') {
                    isStart = true;
                }
                hpText += item;
            }
            hpText += 'T';
        } else if (hp < 1e18f) {
            // P, 10^15
            double scaled = hp / 1e15f;
            bool isStart = false;
            foreach (char item in scaled.ToString()) {
                if (isStart) {
                    hpText += item;
                    break;
                }
                if (item == '.') {
                    isStart = true;
                }
                hpText += item;
            }
            hpText += 'P';
        } else if (hp < 1e21f) {
            // E, 10^18
            double scaled = hp / 1e18f;
            bool isStart = false;
            foreach (char item in scaled.ToString()) {
                if (isStart) {
                    hpText += item;
                    break;
                }
                if (item == '.') {
                    isStart = true;
                }
                hpText += item;
            }
            hpText += 'E';
        } else if (hp < 1e24f) {
            // Z, 10^21
            double scaled = hp / 1e21f;
            bool isStart = false;
            foreach (char item in scaled.ToString()) {
                if (isStart) {
                    hpText += item;
                    break;
                }
                if (item == '.') {
                    isStart = true;
                }
                hpText += item;
            }
            hpText += 'Z';
        } else if (hp < 1e27f) {
            // Y, 10^24
            double scaled = hp / 1e24f;
            bool isStart = false;
            foreach (char item in scaled.ToString()) {
                if (isStart) {
                    hpText += item;
                    break;
                }
                if (item == '.') {
                    isStart = true;
                }
                hpText += item;
            }
            hpText += 'Y';
        } else if (hp < 1e30f) {
            // S, 10^27
            double scaled = hp / 1e27f;
            bool isStart = false;
            foreach (char item in scaled.ToString()) {
                if (isStart) {
                    hpText += item;
                    break;
                }
                if (item == '.') {
                    isStart = true;
                }
                hpText += item;
            }
            hpText += 'S';
        } else {
            // Values at or above 1e30 fall back to the full ToString output.
            hpText = hp.ToString();
        }


        Vector3 localPos = new Vector3(0, 0, 0);
        float allWidth = 0;
        foreach (var item in hpText) {
            NumInfo info = GetNumInfo(item);
            // Every character of hpText needs a matching NumInfo. Each clone is centred in its own
            // width slot: widths 0.02 and 0.03 put the glyphs at 0.01 and 0.035.
            GameObject obj = Instantiate(info.numObj, info.numObj.transform.parent);
            showObjs.Push(obj);
            obj.SetActive(true);
            obj.transform.localPosition = localPos + Vector3.right * info.width / 2f;
            localPos += Vector3.right * info.width;
            allWidth += info.width;
        }
        // Text wider than 0.07 is scaled by 0.13 / allWidth, so it always spans 0.13 units:
        // allWidth 0.1 gives scale 1.3. Narrower text uses a fixed scale of 1.5 and a different x
        // offset.
        if (allWidth > 0.07f) {
            transform.localPosition = new Vector3(-0.065f, 0.108f, -0.066f);
            transform.localScale = Vector3.one * 0.13f / allWidth;
        } else {
            transform.localPosition = new Vector3(-0.0434f, 0.108f, -0.066f);
            transform.localScale = Vector3.one * 1.5f;
        }
        // Recorded only after drawing, so the next call with the same value returns early.
        shownHp = hp;
    }

    public NumInfo GetNumInfo(string key) {
        return numInfos.Find((NumInfo info) => { return info.value == key; });
    }

    public NumInfo GetNumInfo(char key) {
        return numInfos.Find((NumInfo info) => { return info.value == key.ToString(); });
    }
}
