/*
 * Runs the skin store screen. It opens a shelf in StoreBackEnd and shows one item at a time on a
 * display mesh. The left and right buttons step through the items, the action button buys or
 * activates the shown item, and exit goes to scene 1. Display sets the labels and also chooses
 * what the action button will do next.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SolviTro.Store.Structure;

namespace SolviTro.Store.Display
{
    public class Store : MonoBehaviour
    {
        public StoreBackEnd backEnd;

        public GameObject display;

        public Button left;
        public Button right;

        public Button action;
        public Button exit;

        public Text playerMoney;
        public Text itemCost;
        public Light highlight;
        public GameObject lockPanel;

        /// <summary>
        /// Item names from the entered shelf; index is the one shown.
        /// </summary>
        private string[] items;
        private int index;

        /// <summary>
        /// alreadyActive and noBuy match no case in actionPress, so pressing does nothing for them.
        /// </summary>
        private enum actionAction
        {
            alreadyActive,
            Buy,
            activate,
            noBuy
        }
        private actionAction actAction;
        
        void Awake()
        {
            try
            {
                backEnd.Awake();
            }
            catch { left.onClick.AddListener(()=> { action.GetComponentInChildren<Text>().text = "BAAAD"; }); }
            backEnd.enterShelf("BusShelf");
            backEnd.enterShelf("BaseMesh");

            items = backEnd.getShelfItems();
            index = 0;

            // Needs at least one item; an empty shelf makes items[0] throw.
            Display(items[index]);

            left.onClick.AddListener(Down);
            right.onClick.AddListener(Up);
            action.onClick.AddListener(actionPress);
            exit.onClick.AddListener(Exit);

            //Needed for Transitions
            Time.fixedDeltaTime = 0.02f;
            Time.timeScale = 1;
        }

        void Update()
        {
            // Refreshed every frame so a purchase shows the new balance without further calls.
            playerMoney.text = string.Empty + backEnd.inventory.Money;
        }

        void actionPress()
        {
            // On failure, the exception message goes on the action button and the display is not
            // refreshed.
            try
            {
                switch (this.actAction)
                {
                    case actionAction.Buy:
                        backEnd.purchase(items[this.index]);
                        break;
                    case actionAction.activate:
                        backEnd.makeActive(items[this.index]);
                        break;
                }

            }
            catch (System.Exception e)
            {
                action.GetComponentInChildren<Text>().text = e.Message;
                return;
            }

            Display(items[index]);
        }

        void Display(string name)
        {
            DisplayInfo info = backEnd.getDisplay(name);
            // An invalid item leaves the previous mesh and labels; only the active-skin check
            // below still runs.
            if (info.isValid)
            {
                display.GetComponent<MeshFilter>().mesh = info.mesh;
                display.GetComponent<MeshRenderer>().material = info.material;

                if (info.bought)
                {
                    highlight.intensity = 1;
                    lockPanel.SetActive(false);
                    itemCost.text = "Purchased";
                    itemCost.color = Color.blue;

                    action.interactable = true;
                    this.actAction = actionAction.activate;
                    action.gameObject.SetActive(true);
                }
                else
                {
                    highlight.intensity = 1;
                    lockPanel.SetActive(true);

                    itemCost.text = string.Empty + info.price;
                    itemCost.color = Color.yellow;

                    action.interactable = true;

                    // Equal price and money counts as affordable; for example, 100 against 100
                    // gives Buy.
                    if (info.price <= backEnd.inventory.Money)
                    {
                        this.actAction = actionAction.Buy;
                        action.gameObject.SetActive(true);
                    }
                    else
                    {
                        this.actAction = actionAction.noBuy;
                        itemCost.color = Color.red;
                        action.interactable = false;
                        action.gameObject.SetActive(true);
                    }
                }
            }

            // Runs after the bought branch so the active skin overrides it and hides the button;
            // the cast uses Item's string conversion, which gives null for no skin.
            if ((string)backEnd.inventory.activeSkin == name)
            {
                this.actAction = actionAction.alreadyActive;
                action.gameObject.SetActive(false);

                itemCost.text = "Active";
                itemCost.color = Color.green;
            }
        }

        void Exit()
        {
            // The scene loaded next starts with time stopped, since timeScale stays 0 until
            // something resets it, as Awake here does.
            Time.timeScale = 0;
            SceneManager.LoadScene(1);
        }

        void Down()
        {
            index -= 1;
            // Adding Length before the modulo keeps the index non-negative; with 3 items, 0
            // becomes 0 - 1 + 3 = 2.
            index += items.Length;
            index %= items.Length;
            Display(items[index]);
        }
        void Up()
        {
            index += 1;
            // Wraps past the end, so with 3 items 2 becomes 0.
            index %= items.Length;
            Display(items[index]);
        }
    }
}
