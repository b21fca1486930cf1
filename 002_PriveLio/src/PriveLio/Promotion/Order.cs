/*
 * Holds one entry of the ad order and parses its ad type from a text name.
 */
using System;

namespace PriveLio.Promotion
{
    using System;



    public class Order
    {
      // The ad network
      public string adNetwork;

      // Ad Type ( Video, Interstitial,  )
      public AdManager.AdType adType;

      // ID
      public string primaryKey;

      // Family ID ( 패밀리 형태로 광고 순서를 정해놓을 경우 정의된다. )
      public string familyKey;

      // (label is key & decscription)
      public string label;

      /// <summary>
      /// Enum.Parse is case-sensitive here and throws if type is null or names no AdType member.
      /// label is not set here, so it stays null until assigned.
      /// </summary>
      public Order(string network,string type, string _primaryKey,string _familyKey)
      {
        this.adNetwork = network;
        this.adType = (AdManager.AdType)Enum.Parse(typeof(AdManager.AdType), type);
        primaryKey = _primaryKey;
        familyKey = _familyKey;
      }
    }
}
