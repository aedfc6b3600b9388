using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class GameConnectionData
{
}

public class GameItemmallEggPoolData
{
    public class Data
    {
        public int _supporterId;
    }
}

public class GameItemmallBoxGroupData : GameConnectionData
{
    public List<GameItemmallEggPoolData.Data> _dataList = new List<GameItemmallEggPoolData.Data>();
}

// Loads the game's data from the files shipped with it.
public class ResourceLoader
{
    // Reads the egg pool, Data/eggpool.txt: a supporter's id a line. A missing file is a failed load.
    public void loadItemmallBoxGroup(Action<bool, GameConnectionData> callback)
    {
        string path = Path.Combine(AppContext.BaseDirectory, "Data", "eggpool.txt");
        if (!File.Exists(path))
        {
            callback(false, null);
            return;
        }
        GameItemmallBoxGroupData itemmallBoxGroupData = new GameItemmallBoxGroupData();
        foreach (string line in File.ReadAllLines(path))
        {
            int supporterId;
            if (int.TryParse(line, out supporterId))
            {
                itemmallBoxGroupData._dataList.Add(new GameItemmallEggPoolData.Data { _supporterId = supporterId });
            }
        }
        callback(true, itemmallBoxGroupData);
    }
}

// Does offline what the game's server does online.
public class OfflineManager : MonoBehaviour
{
    public ResourceLoader ResourceLoader = new ResourceLoader();

    private System.Random _random = new System.Random();

    public static OfflineManager Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    // Draws three supporters from the pool at random.
    public void drawItemmallBoxGroup(List<GameItemmallEggPoolData.Data> itemmallBoxGroupDataList, Action<bool, List<ItemCharSupporterInfo>> callback)
    {
        List<ItemCharSupporterInfo> itemCharSupporterInfoList = new List<ItemCharSupporterInfo>();
        for (int i = 0; i < 3; i++)
        {
            GameItemmallEggPoolData.Data data = itemmallBoxGroupDataList[_random.Next(itemmallBoxGroupDataList.Count)];
            itemCharSupporterInfoList.Add(new ItemCharSupporterInfo(data._supporterId));
        }
        callback(true, itemCharSupporterInfoList);
    }
}
