/*
 * Keeps a registry of CountDownInfo components keyed by their Id. Adding an Id that is already
 * stored replaces the entry, and removing an Id that is absent only logs a message. Each
 * CountDownInfo holds its timing fields as raw strings plus an int type. After Run is called, its
 * Unity Update logs an error on every frame.
 */
using System.Collections.Generic;
using UnityEngine;


public class CountdownMgr
{
    public Dictionary<int, CountDownInfo> AllActivitiesDic = new Dictionary<int, CountDownInfo>();

    public CountdownMgr()
    {

    }

    public void AddActivity(CountDownInfo info)
    {
        // The lookup makes AddActivity an upsert, so a duplicate Id never throws.
        if(AllActivitiesDic.ContainsKey(info.Id))
        {
            AllActivitiesDic[info.Id] = info;
        }
        else
        {
            AllActivitiesDic.Add(info.Id, info);
        }
    }

    public void RemoveActivity(int id)
    {
        if (AllActivitiesDic.ContainsKey(id))
        {
            AllActivitiesDic.Remove(id);
        }
        else
        {
            Debug.Log("AllActivitiesDic does not contain this key");
        }
    }

}
public class CountDownInfo:MonoBehaviour
{
    public int Id;
    
    public string StartTime;
    public string DuringTime;
    public int TimingType;
    public string SurplusTime;

    private bool isTimeRun = false;
    public void Run()
    {
        isTimeRun=true;
    }
    // Update is called once per frame
    void Update()
    {
        if (isTimeRun)
        {
            UnityEngine.Debug.LogError("11111111111");
        }
    }

}
