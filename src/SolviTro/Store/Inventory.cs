/*
 * Holds the player's inventory as a ScriptableObject: money, a tree of InventoryNode entries with
 * bought flags, the active skin and a tutorial flag. It is stored as JSON in PlayerPrefs under
 * "inventory". getInstance fills an instance from that JSON, and each deposit or successful
 * withdrawal writes it back at once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolviTro.Store
{
    using Structure;

    [System.Serializable]
    public class Inventory : ScriptableObject
    {
        [SerializeField]
        int money;

        public InventoryNode inventory;

        [SerializeField]
        private string path;

        public SkinItem activeSkin;

        public bool runTutorial = true;

        public static void getInstance(string path, out Inventory overriden, Inventory defaultInv = null)
        {
            // The saved inventory is loaded into defaultInv, so everyone handed the same asset shares
            // it; a new one is made only when none is given. The path argument is ignored.
            Inventory inv = defaultInv != null ? defaultInv : new Inventory();
            if (PlayerPrefs.HasKey("inventory"))
            {
                string s = PlayerPrefs.GetString("inventory");
                JsonUtility.FromJsonOverwrite(s, inv);
            }
            overriden = inv;
        }

        public string Path
        {
            get
            {
                return this.path;
            }
        }
        public int Money
        {
            get
            {
                return this.money;
            }
        }

        /// <summary>
        /// Walks from the root one name per level, matching child labels. A name with no match is
        /// skipped and the walk stays on the same node, so for {"a","x","b"} it finds a, skips x,
        /// then looks for b under a.
        /// </summary>
        public InventoryNode getNode(string[] name)
        {
            InventoryNode temp = inventory;

            for (int i = 0; i < name.Length; i++)
            {
                for (int j = 0; j < temp.children.Count; j++)
                {
                    if (temp.children[j] == name[i])
                    {
                        temp = temp.children[j];
                        break;
                    }
                }
            }

            return temp;
        }

        public void depositMoney(int deposit)
        {
            this.money += deposit;
            save();
        }

        /// <summary>
        /// A withdrawal larger than the balance is refused and nothing is saved; an equal amount is
        /// allowed and leaves 0.
        /// </summary>
        public bool withdrawMoney(int withdrawal)
        {
            if (withdrawal <= this.money)
            {
                this.money -= withdrawal;
                save();

                return true;
            }

            return false;
        }

        public void save()
        {
            // Serializes the whole object, pretty-printed, replacing the previous stored JSON.
            PlayerPrefs.SetString("inventory", JsonUtility.ToJson(this, true));
        }
    }

    [System.Serializable]
    public class InventoryNode
    {
        [SerializeField]
        private string label;
        public bool bought;

        public List<InventoryNode> children;

        public InventoryNode(string name)
        {
            label = name;
            bought = false;
            children = new List<InventoryNode>();
        }

        /// <summary>
        /// Compares the node's label with the string; the node on the left must not be null, since
        /// its label is read directly.
        /// </summary>
        public static bool operator ==(InventoryNode node, string name)
        {
            return node.label == name;
        }
        public static bool operator !=(InventoryNode node, string name)
        {
            return !(node == name);
        }

    }
}
