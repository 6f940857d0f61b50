using SolviTro.Store.Structure;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolviTro.Store.Structure
{
    /// <summary>
    /// Browses a tree of shelves while keeping a matching path into the saved inventory tree.
    /// storePath and inventoryPath are pushed and popped together, so the top of each belongs to
    /// the same shelf.
    /// </summary>
    public class StoreBackEnd : ScriptableObject
    {
        /// <summary>
        /// Required for testing purposes
        /// </summary>
        [SerializeField]
        private Shelf mainShelf;

        /// <summary>
        /// This is the currently loaded inventory based on the save
        /// </summary>
        [SerializeField]
        private Inventory _inventory;

        /// <summary>
        /// While navigating the store, it remembers the path (So it knows where you came from)
        /// </summary>
        private Stack<Shelf> storePath;

        /// <summary>
        /// Main thing to interact with. It can retrieve the inventory.
        /// When DisplayShelf is initialized it passes this object's reference.
        /// After that, it doesn't need to query for this object, or attempt to store it.
        /// It will need to query for specific items.
        /// </summary>
        public Inventory inventory
        {
            get { return _inventory; }
        }

        /// <summary>
        /// Path to the current inventory node
        /// </summary>
        private Stack<InventoryNode> inventoryPath;

        /// <summary>
        /// Reused by every getDisplay call, so any field not assigned on a path keeps the previous
        /// item's value.
        /// </summary>
        private DisplayInfo info;

        /// <summary>
        /// Wakes up the store by loading in the inventory.
        /// If loading the saved inventory fails, a default inventory is loaded instead.
        /// </summary>
        public void Awake()
        {
            try
            {
                // Any exception here, including inventory.Path throwing on a null serialized
                // inventory, falls through to the default instance below.
                Inventory.getInstance(inventory.Path, out Inventory e, inventory);
                _inventory = e;
            }
            catch
            {
                Inventory.getInstance(" ", out Inventory e, null);
                _inventory = e;
            }

        }

        /// <summary>
        /// Retrieves the display information based on the item
        /// </summary>
        /// <param name="item">Name of the item</param>
        /// <returns>Struct containing fields for the item that can be queried.</returns>
        public DisplayInfo getDisplay(string item)
        {
            Item itemClass = getItem(item);
            if (itemClass == null)
            {
                Debug.LogWarning("No Item");
                info.isValid = false;
                return info;
            }

            // Looking up the node adds one for an unknown name, so displaying an item also grows
            // the inventory tree in memory.
            InventoryNode inventoryNode = getNode(item);
            
            if (itemClass is SkinItem)
            {
                info.isValid = true;
                info.isMesh = true;
                info.mesh = (itemClass as SkinItem).mesh;
                info.material = (itemClass as SkinItem).mat;
            }
            else
            {
                info.isMesh = false;
                throw new NotImplementedException("Can't display non-SkinItems right now");
            }

            info.bought = inventoryNode.bought;
            info.price = itemClass.Cost;

            return info;
        }

        /// <summary>
        /// Gets a list of items from the shelf
        /// </summary>
        /// <returns>The array of strings contained in the shelf</returns>
        public String[] getShelfItems()
        {
            // Before any other call the path starts at the main shelf, as getItem starts it.
            if (storePath == null)
            {
                storePath = new Stack<Shelf>();
                storePath.Push(mainShelf);
            }
            return storePath.Peek().contentList();
        }

        /// <summary>
        /// Will enter the shelf if possible. Otherwise, nothing will change.
        /// </summary>
        public void enterShelf(String shelf)
        {
            // Items that are not shelves are ignored and neither stack changes.
            Item i = getItem(shelf);
            if (i is Shelf)
            {
                storePath.Push((Shelf)i);

                // The node is looked up before the push, so it is found among the current level's
                // children.
                InventoryNode node = getNode(shelf);

                inventoryPath.Push(node);
            }
        }

        /// <summary>
        /// Exits the shelf that we are on.
        /// </summary>
        public void exitShelf()
        {
            // Must pair with an earlier enterShelf. Popping the root leaves both stacks empty, and
            // the next Peek throws InvalidOperationException.
            storePath.Pop();
            inventoryPath.Pop();
        }

        /// <summary>
        /// Retrieves the inventory node based on the string passed to it.
        /// 
        /// If there is no node with that name in the current inventory node,
        /// a new one is created and added to it.
        /// </summary>
        /// <param name="name">Name of the skin</param>
        /// <returns>An InventoryNode.</returns>
        private InventoryNode getNode(String name)
        {
            // Creates the path lazily with the inventory root at the bottom. A null top is covered
            // by pushing the root again.
            if (inventoryPath == null)
            {
                inventoryPath = new Stack<InventoryNode>();
                inventoryPath.Push(inventory.inventory);
            }
            if (inventoryPath.Peek() == null)
            {
                inventoryPath.Push(inventory.inventory);
            }

            // Matching relies on InventoryNode's == against the name string.
            InventoryNode node = inventoryPath.Peek().children.Find((inv) => { return inv == name; });

            // "is null": InventoryNode's == takes a string and would read the label of a null node.
            if (node is null)
            {
                // A node created here lives only in memory until purchase or makeActive saves.
                node = new InventoryNode(name);
                inventoryPath.Peek().children.Add(node);
            }

            return node;
        }

        /// <summary>
        /// Retrieves the item from the current shelf based on the string passed to it.
        /// 
        /// If there is no item, then it will return null.
        /// </summary>
        /// <param name="name">Name of the item</param>
        /// <returns>An Item or a null if the item does not exist.</returns>
        private Item getItem(String name)
        {
            if (storePath == null)
            {
                storePath = new Stack<Shelf>();
                storePath.Push(mainShelf);
            }
            if (storePath.Peek() == null)
            {
                storePath.Push(mainShelf);
            }

            return storePath.Peek().getItem(name);
        }

        /// <summary>
        /// Queries the inventory to see if the item is purchased
        /// </summary>
        /// <param name="name">Name of the skin</param>
        /// <returns>True if purchased</returns>
        public bool isPurchased(String name)
        {
            // getNode adds a missing node instead of returning null, so asking about an unknown
            // name creates an entry for it.
            InventoryNode node = getNode(name);
            if (node == null)
            {
                return false;
            }

            return node.bought;
        }

        /// <summary>
        /// Attempts to purchase the skin by attempting to look through
        /// the inventory
        /// </summary>
        /// <param name="name">Name of the skin</param>
        /// <returns>True if able to purchase; false for an item already bought</returns>
        public bool purchase(String name)
        {
            InventoryNode node = getNode(name);
            Item itemClass = getItem(name);
            // A cost equal to Money is allowed: with Money 100 and Cost 100 the item is bought and
            // 0 remains.
            if (node.bought || itemClass.Cost > inventory.Money)
            {
                return false;
            }
            else
            {
                // The flag and the balance both change before save, so both are written together.
                node.bought = true;
                inventory.withdrawMoney(itemClass.Cost);
                inventory.save();
                return true;
            }
        }

        /// <summary>
        /// Will make the skin become active if it was purchased.
        /// </summary>
        /// <param name="name">Name of the skin</param>
        /// <returns>True if able to make active</returns>
        public bool makeActive(String name)
        {
            InventoryNode node = getNode(name);
            Item itemClass = getItem(name);
            // Only bought items can be activated, and of those only a SkinItem. Shelves and other
            // items return false.
            if (!node.bought)
            {
                return false;
            }
            else
            {
                if (itemClass is SkinItem)
                {
                    inventory.activeSkin = (SkinItem)itemClass;
                    inventory.save();
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
