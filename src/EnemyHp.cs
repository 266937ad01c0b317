using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyHp : MonoBehaviour {
    [Serializable]
    public class NumInfo {
        public GameObject numObj;
        public float width;
        public string value;
    }

    [SerializeField]
    private List<NumInfo> numInfos;

    private double tmpHp = -1;

    private Stack<GameObject> showObjs = new Stack<GameObject>();

	public void SetHp(double hp) {

        if (tmpHp == hp) {
            return;
        }

        if (hp < 0) {
            hp = 0;
        }

        while (showObjs.Count > 0) {
            Destroy(showObjs.Pop());
        }

        foreach (NumInfo item in numInfos) {
            item.numObj.SetActive(false);
        }

        string strs = string.Empty;
        if (hp < 1000d) {
            strs = hp.ToString();
        } else if (hp < 1000000d) {
            // K,10^3d
            double a = hp / 1000;
            bool isStart = false;
            foreach (char item in a.ToString()) {
                if (isStart) {
                    strs += item;
                    break;
                }
                if (item == '.') {
                    isStart = true;
                }
                strs += item;
            }
            strs += 'K';
        } else if (hp < 1000000000d) {
            // M, 10^6d
            double a = hp / 1000000;
            bool isStart = false;
            foreach (char item in a.ToString()) {
                if (isStart) {
                    strs += item;
                    break;
                }
                if (item == '.') {
                    isStart = true;
                }
                strs += item;
            }
            strs += 'M';
        } else if (hp < 1000000000000d) {
            // B, 10^9d
            double a = hp / 1000000000;
            bool isStart = false;
            foreach (char item in a.ToString()) {
                if (isStart) {
                    strs += item;
                    break;
                }
                if (item == '.') {
                    isStart = true;
                }
                strs += item;
            }
            strs += 'B';
        } else if (hp < 1e15f) {
            // T, 10^12
            double a = hp / 1e12f;
            bool isStart = false;
            foreach (char item in a.ToString()) {
                if (isStart) {
                    strs += item;
                    break;
                }
                if (item == '.') {
                    isStart = true;
                }
                strs += item;
            }
            strs += 'T';
        } else if (hp < 1e18f) {
            // P, 10^15
            double a = hp / 1e15f;
            bool isStart = false;
            foreach (char item in a.ToString()) {
                if (isStart) {
                    strs += item;
                    break;
                }
                if (item == '.') {
                    isStart = true;
                }
                strs += item;
            }
            strs += 'P';
        } else if (hp < 1e21f) {
            // E, 10^18
            double a = hp / 1e18f;
            bool isStart = false;
            foreach (char item in a.ToString()) {
                if (isStart) {
                    strs += item;
                    break;
                }
                if (item == '.') {
                    isStart = true;
                }
                strs += item;
            }
            strs += 'E';
        } else if (hp < 1e24f) {
            // Z, 10^21
            double a = hp / 1e21f;
            bool isStart = false;
            foreach (char item in a.ToString()) {
                if (isStart) {
                    strs += item;
                    break;
                }
                if (item == '.') {
                    isStart = true;
                }
                strs += item;
            }
            strs += 'Z';
        } else if (hp < 1e27f) {
            // Y, 10^24
            double a = hp / 1e24f;
            bool isStart = false;
            foreach (char item in a.ToString()) {
                if (isStart) {
                    strs += item;
                    break;
                }
                if (item == '.') {
                    isStart = true;
                }
                strs += item;
            }
            strs += 'Y';
        } else if (hp < 1e30f) {
            // S, 10^27
            double a = hp / 1e27f;
            bool isStart = false;
            foreach (char item in a.ToString()) {
                if (isStart) {
                    strs += item;
                    break;
                }
                if (item == '.') {
                    isStart = true;
                }
                strs += item;
            }
            strs += 'S';
        } else {
            strs = hp.ToString();
        }


        Vector3 localPos = new Vector3(0, 0, 0);
        float allWidth = 0;
        foreach (var item in strs) {
            NumInfo info = GetNumInfo(item);
            GameObject obj = Instantiate(info.numObj, info.numObj.transform.parent);
            showObjs.Push(obj);
            obj.SetActive(true);
            obj.transform.localPosition = localPos + Vector3.right * info.width / 2f;
            localPos += Vector3.right * info.width;
            allWidth += info.width;
        }
        if (allWidth > 0.07f) {
            transform.localPosition = new Vector3(-0.065f, 0.108f, -0.066f);
            transform.localScale = Vector3.one * 0.13f / allWidth;
        } else {
            transform.localPosition = new Vector3(-0.0434f, 0.108f, -0.066f);
            transform.localScale = Vector3.one * 1.5f;
        }
        tmpHp = hp;
    }

    public NumInfo GetNumInfo(string key) {
        return numInfos.Find((NumInfo info) => { return info.value == key; });
    }

    public NumInfo GetNumInfo(char key) {
        return numInfos.Find((NumInfo info) => { return info.value == key.ToString(); });
    }
}
