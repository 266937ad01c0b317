/*
 * Manages hangar slots held in a LayoutBox. It restores them from AppData.airIds, fills free slots
 * with planes, gift boxes and airdrops, and writes slot ids back through SaveAirInfo. Update
 * drives two timers: one places pending airdrops, the other places a gift box every 20 seconds
 * once the merge guide is done. The static Instance lives from Awake to OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class AirportManager : MonoBehaviour
{
    [SerializeField] private LayoutBox layoutBox;
    [SerializeField] private Box boxItem;
	[SerializeField] private ParticleSystem effetNewPlane;

    public LayoutBox layoutBoxes { get { return layoutBox; } }

    float elapse = 0;
    float airdropTime = 0;
    public static AirportManager Instance = null;

    void Awake()
    {
        Instance = this;
    }


    void OnDestroy()
    {
        Instance = null;
    }

    public void LoadAirportInfo()
    {
        List<int> ids = AppData.Instance.airIds;
        // Slot i gets saved id i. GetAirport grows the box list one box at a time, which suits
        // this ascending loop.
        for (int i = 0, len = ids.Count; i < len; i++)
        {
            var airport = GetAirport(i);
            airport.gameObject.SetActive(true);
            airport.SetId(ids[i]);
        }
        layoutBox.RefreshLayout();
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        airdropTime += Time.deltaTime;
        // Drops are placed at most every quarter second while airdropCount is positive; the timer
        // resets even when no slot is free.
        if ((AppData.Instance.airdropCount > 0 && airdropTime > 0.25f))
        {
            airdropTime = 0;
            CreateAirdrop();
        }
        elapse += Time.deltaTime;
        // Gift boxes need the SynthesisPlane guide finished. elapse resets whether or not a slot
        // was free, so the next try comes 20 seconds later.
        if (elapse > 20 && AppData.Instance.completeGuids.Contains(Constants.GuideId.SynthesisPlane))
        {
            elapse = 0;
            CreateGiftBox();
        }
    }

    public bool CreatePlane(int id)
    {
        Box box = layoutBox.GetEmptyBox();
        if (box)
        {
            box.SetId(id);
            SaveAirInfo();
            return true;
        }
        return false;
    }

    public Box GetAirport(int index)
    {
        // Only one box is added, so index must not exceed boxes.Count or the lookup below throws.
        if (index >= layoutBox.boxes.Count)
        {
            var box = CreateAirport();
            layoutBox.boxes.Add(box);
        }
        return layoutBox.boxes[index];
    }

    public void CreateGiftBox()
    {
        Box box = layoutBox.GetEmptyBox();
        if (box)
        {
            box.SetId(-1);
            SaveAirInfo();
        }
    }

    public void BuyPlaneGiftBox(int id)
    {
        Box box = layoutBox.GetEmptyBox();
        if (box)
        {
            box.SetBuyPlaneId(id);
            SaveAirInfo();
        }
    }

    public void CreateAirdrop()
    {
        Box box = layoutBox.GetEmptyBox();
        if (box)
        {
            box.SetAirdropId(-1);
            // The pending count drops only when a slot was free, so airdrops wait for space.
            AppData.Instance.airdropCount--;
            SaveAirInfo();
        }
    }

    public Box CreateAirport()
    {
        return Instantiate(boxItem.gameObject, layoutBox.transform).GetComponent<Box>();
    }

    public List<Box> CanMergePlane()
    {
        // Returns null rather than an empty list when every slot is empty, so callers must check
        // for null.
        var list = layoutBox.GetNotEmptyBox();
        if (list.Count == 0)
        {
            return null;
        }
        return list;
    }

    public void SaveAirInfo()
    {
        // Rewrites airIds in slot order, one id per box, with every box included.
        AppData.Instance.airIds.Clear();
        foreach (var item in layoutBox.boxes)
        {
            AppData.Instance.airIds.Add(item.GetId());
        }
    }

    public void ShowEffectNewPlane()
    {
        effetNewPlane.Play();
        MonoSingleton<SoundManager>.Instance.Play(Enums.SoundId.SoundRibbon, false, null, (int)MusicType.Btn);
    }
}
