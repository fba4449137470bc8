/*
 * Declares an empty class with no fields or methods.
 */
using AnyThinkAds.ThirdParty.LitJson;
using Newtonsoft.Json;
using UnityEngine;

namespace EvlaLio.Games.YI2048
{
    public class RankCompeitor
    {



    }
}
