/*
 * Holds the player profile written to the save file: id, name, ad-view count and a map from
 * integer keys to integer values for buildings. A new instance starts with an empty map.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

[ProtoContract]
public class UserData
{
    [ProtoMember(1, IsRequired = true)] public string UserId;

    [ProtoMember(2, IsRequired = true)] public string UserName;


    [ProtoMember(5, IsRequired = true)] public int AdsCount;

    [ProtoMember(6, IsRequired = true)] public Dictionary<int, int> BuildingDatas;
    
    public UserData()
    {
        BuildingDatas = new Dictionary<int, int>();
    }
    public void SetDefaultData()
    {
        UserId = SystemInfo.deviceUniqueIdentifier;
    }
}
