/*
 * Serializable generic key and value pair with public setters, built empty or from both values.
 */
using System;

namespace RenveRex.Model
{
    [Serializable]
    public class TACUpdateInfo<K, V>
    {
        public K Key { get; set; }
        public V Value { get; set; }

        public TACUpdateInfo()
        {

        }

        public TACUpdateInfo(K key, V value)
        {
            Key = key;
            Value = value;
        }

    }
}
