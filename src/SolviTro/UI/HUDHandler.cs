using SolviTro.Environment;
using SolviTro.Player;
using UnityEngine;
using UnityEngine.UI;

namespace SolviTro.UI
{
    /// <summary>
    /// Shows score, coins, multiplier, fuel, passenger counts and the upcoming-stop radar, and
    /// raises buttonPress for the colour buttons.
    /// </summary>
    public class HUDHandler : MonoBehaviour
    {
        private Text ScoreText;         //reference to text on screen that displays score
        private Text CoinText;          //reference to text on screen that displays coins
        private Text Multiplier;        //reference to text on screen that displays multiplier
        private ScoreInfo ScoreInfo;    //where we are getting our score info from

        public Image MultTimer;         //reference to image on screen that displays timer

        private Text[] passengerCount;
        private int scoreCount;
        private int multCount = 1;

        /// <summary>
        /// Starts at NONE, so the first real stop reported by the bus triggers a radar update.
        /// </summary>
        private UpcomingBusStopInfo lastUpcoming = new UpcomingBusStopInfo(PassengerType.NONE, true);

        public event dropOffButton buttonPress;

        #region HUD SerializeField Fields
        [Header("Buttons")] //so we know that these serialized fields are for the buttons
        //gameObject for each button for each button on screen
        [SerializeField]
        private GameObject Orange;
        [SerializeField]
        private GameObject Purple;
        [SerializeField]
        private GameObject Yellow;
        [SerializeField]
        private GameObject Green;
        [SerializeField]
        private GameObject Pause;

        [Header("Bus Stop Radar")] //for when we are pointing out a bus stop and its color
                                   //gameObject for each image of the radar
        [SerializeField]
        private GameObject OrangeImage;
        [SerializeField]
        private GameObject PurpleImage;
        [SerializeField]
        private GameObject YellowImage;
        [SerializeField]
        private GameObject GreenImage;
        [SerializeField]
        private GameObject RightImage;
        [SerializeField]
        private GameObject LeftImage;


        [Header("Fuel Bar")] //for the fill meter on the left side of the screen
        [SerializeField]
        private Transform FuelPointer;
        [SerializeField]
        private float emptyAngle;
        [SerializeField]
        private float fullAngle;
        [SerializeField]
        private bool isUsingTemp;
        [SerializeField]
        [Range(0, 1)]
        private float tempFuelPercent;
        private float totalAngle;

        #endregion HUD SerializeField Fields

        void Start()
        {
            //gets the gameObjects
            ScoreText = GameObject.Find("score_num").GetComponent<Text>();
            CoinText = GameObject.Find("coins_earned").GetComponent<Text>();
            Multiplier = GameObject.Find("Multiplier").GetComponent<Text>();
            MultTimer = GameObject.Find("mult_timer_bar").GetComponentInChildren<Image>();

            // The span the pointer sweeps. With emptyAngle 90 and fullAngle -90, totalAngle is
            // -180, so half fuel puts the pointer at 0.
            totalAngle = fullAngle - emptyAngle;

            //hook up each button push to our delegate for sending that to any class that want's it (InputManager)
            buttonPress += delegate (PassengerType type) { };
            // Slot i-1 shows the count for (PassengerType)i in Update, so this order must match
            // the enum values of the four colours.
            passengerCount = new Text[4];
            passengerCount[3] = Orange.GetComponentInChildren<Text>();
            passengerCount[0] = Purple.GetComponentInChildren<Text>();
            passengerCount[2] = Green.GetComponentInChildren<Text>();
            passengerCount[1] = Yellow.GetComponentInChildren<Text>();

            Orange.GetComponent<Button>().onClick.AddListener(delegate { buttonPress(PassengerType.Orange); });
            Purple.GetComponent<Button>().onClick.AddListener(delegate { buttonPress(PassengerType.Purple); });
            Green.GetComponent<Button>().onClick.AddListener(delegate { buttonPress(PassengerType.Green); });
            Yellow.GetComponent<Button>().onClick.AddListener(delegate { buttonPress(PassengerType.Yellow); });

            Pause.GetComponent<Button>().onClick.AddListener(delegate { GameManager.Instance.Pause(); });
        }

        void Awake()
        {
            // Alpha is set to 0 on Awake and on every enable, so the HUD always starts invisible
            // and relies on a fade to appear.
            GetComponent<fadeIn>().SetAlpha(0.0f);
        }

        void OnEnable()
        {
            GetComponent<fadeIn>().SetAlpha(0.0f);
        }

        // Update is called once per frame
        void Update()
        {
            //gets our ScoreInfo
            ScoreInfo = LevelManager.Instance.scoreInfo();
            //set our score text
            setScoreText();
            //set our multiplier text
            setMultText();
            //shrink our multiplier bar
            setMultiplierBar();
            //set our fuel bar
            setFuelBar();

            //set our text for the buttons to macth how many passengers of that button we have
            Bus bus = Bus.Instance;
            // Assumes the four colour types are numbered 1 to 4.
            for (int i = 1; i <= 4; i++) //Loop through the passenger types
            {
                // A missing label is logged and skipped, so the other counts still update.
                if (passengerCount[i - 1] == null)
                {
                    Debug.Log("INVALID!");
                    continue;
                }
                passengerCount[i - 1].text = "" + bus.passengerCount((PassengerType)i);
            }

            //run this if our new bus stop is different from our last bus stop
            UpcomingBusStopInfo upcoming = bus.upcomingStop();
            // Compares fields rather than references, so the radar is touched only when the type
            // or the side changes.
            if (lastUpcoming.type != upcoming.type || lastUpcoming.onRight != upcoming.onRight)
            {
                lastUpcoming = upcoming;
                UpdateUpcomingBusStop(upcoming);
            }
        }

        //sets text score
        private void setScoreText()
        {
            ScoreText.text = ScoreInfo.Score.ToString();
            CoinText.text = ScoreInfo.Currency.ToString();
        }

        //sets text Multiplier
        private void setMultText()
        {
            Multiplier.text = "x" + ScoreInfo.Multiplier.ToString();
        }

        //shrinks our multiplier meter
        private void setMultiplierBar()
        {
            MultTimer.fillAmount = ScoreInfo.timePercent;
        }

        //Sets our fuel meter
        private void setFuelBar()
        {
            // isUsingTemp swaps live health for the inspector value. With emptyAngle 90,
            // totalAngle -180 and 0.25, z is 45. The x and y angles are kept.
            FuelPointer.localEulerAngles = new Vector3(FuelPointer.localEulerAngles.x, FuelPointer.localEulerAngles.y, emptyAngle + (isUsingTemp ? tempFuelPercent : ScoreInfo.healthPercent) * totalAngle);
        }

        //Given our new bus stop, goes to the image that corresponds to our new bus stop
        private void UpdateUpcomingBusStop(UpcomingBusStopInfo upcoming)
        {
            //switch to corresponding color image
            switch (upcoming.type)
            {
                case PassengerType.Purple:
                    // With false, this hides every colour image and then shows only the one passed
                    // in.
                    SetToWithException(false, ref PurpleImage);
                    break;
                case PassengerType.Yellow:
                    SetToWithException(false, ref YellowImage);
                    break;
                case PassengerType.Green:
                    SetToWithException(false, ref GreenImage);
                    break;
                case PassengerType.Orange:
                    SetToWithException(false, ref OrangeImage);
                    break;
            }

            //set corresponding left or right image active
            if (upcoming.onRight)
            {
                RightImage.SetActive(true);
                LeftImage.SetActive(false);
            }
            else
            {
                LeftImage.SetActive(true);
                RightImage.SetActive(false);
            }
        }

        //helper method that turns image false
        private void SetToWithException(bool setTo, ref GameObject exception)
        {
            PurpleImage.SetActive(setTo);
            YellowImage.SetActive(setTo);
            GreenImage.SetActive(setTo);
            OrangeImage.SetActive(setTo);
            exception.SetActive(!setTo);
        }

        public delegate void dropOffButton(PassengerType type);
    }
}
