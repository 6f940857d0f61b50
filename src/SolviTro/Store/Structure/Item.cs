/*
 * Defines store entries as ScriptableObject assets. An Item holds a name and a cost and converts
 * implicitly to its stored name, so items can be compared with and listed as strings. A Shelf is
 * an Item that holds other Items and finds them by index or by name.
 */
using UnityEngine;

namespace SolviTro.Store.Structure
{
    public class Item : ScriptableObject
    {
        [SerializeField]
        string _name;
        [SerializeField]
        int _cost;

        public string Name
        {
            get
            {
                // Returns the Unity object's asset name, which is separate from the serialized
                // _name used by the string conversion.
                return this.name;
            }
        }
        public int Cost
        {
            get
            {
                return this._cost;
            }
        }
        public static implicit operator string(Item i)
        {
            if (i == null)
            {
                return null;
            }
            return i._name;
        }
    }
}

namespace SolviTro.Store.Structure
{
    [CreateAssetMenu(menuName = "Store/Shelf")]
    public class Shelf : Item
    {
        [SerializeField]
        Item[] contents;

        public string[] contentList()
        {
            string[] returning = new string[contents.Length];

            for (int i = 0; i < returning.Length; i++)
            {
                // Each entry converts to its _name; a null entry gives null.
                returning[i] = contents[i];
            }

            return returning;
        }

        public Item getItemAt(int index)
        {
            // Out-of-range indexes return null instead of throwing.
            if (index >= 0 && index < contents.Length)
            {
                return contents[index];
            }

            return null;
        }

        public Item getItem(string name)
        {
            for (int i = 0; i < contents.Length; i++)
            {
                // Compares the entry's _name with name as strings; the first match wins.
                if (contents[i] == name)
                {
                    return contents[i];
                }
            }

            return null;
        }
    }
}
