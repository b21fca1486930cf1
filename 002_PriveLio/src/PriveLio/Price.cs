/*
 * Serializable holder pairing a display name with a price identifier.
 */
using System;
using UnityEngine;

namespace PriveLio
{
    [Serializable]
    public class Price
    {
        public string name;
        public string priceID;

        public Price()
        {
        }
    }
}
