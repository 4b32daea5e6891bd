/*
 * Describes one store offer as an inspector-edited asset. It holds the offer's tab category,
 * whether it is its category's big offer, and a flag that enables SKU-specific availability
 * checks. It also holds localization keys, the purchase SKU, visuals, and the cars, helmets,
 * arenas, coins and event currency it grants. Identity is the SKU: Equals and the ==/!= operators
 * compare only IAPSKUString, so List.Contains treats two assets with the same SKU as one offer.
 * Priority and WithinSetPriority are overwritten on the asset instance by the rotation controller
 * each time it rebuilds the store. The sort order is then read from these values.
 */
using System;
using UnityEngine;

namespace IapControllers
{
    [CreateAssetMenu(fileName = "IAPContentInfo", menuName = "IAPContentInfo")]
    public partial class IAPContentInfo : ScriptableObject
    {
        [SerializeField] private Utils.IAPTabCategory _category; //Category of the IAP
        [SerializeField, Header("There can be only one big IAP in each category")] private bool _isBigIap;
        [SerializeField, Header("Define a new SpecialCheck in the IAPRotationController")] private bool _SpecialAvailabilityRequirement;
        [SerializeField] private string _IAPNameLocalizationKey; //Name of the IAP (only used in header on products that don't have content)
        [SerializeField] private string _IAPProductNameLocalizationKey; //Name of the IAP (only used in header on products that don't have content)
        [SerializeField] private string _IAPSKUString; //SKU identifier used for IAP purchasing
        [SerializeField] private GameObject _buttonPrefab; //Button prefab for the IAP
        [SerializeField, Header("Leave picture empty to use picture in prefab")] private Sprite _iapPicture; //Picture that IAP contains
        [SerializeField] private Vector2 _iapPictureScale;
        [Header("Alternative coin picture for IAP bundles"), SerializeField] private Sprite _coinPicture;
        [SerializeField] private string _IAPDescription; //Description of the IAP
        [SerializeField] private string[] _IAPDescReplacementStrings;
        [SerializeField] private string _altText1;
        [SerializeField] private string _altText2;
        [SerializeField, Header("IAP Content")] private CarID[] _CarContent;
        [SerializeField] private HelmetID[] _HelmetContent;
        [SerializeField] private LevelID[] _ArenaContent;
        [SerializeField] private int _coinAmount;
        [SerializeField] private int _eventCurrencyAmount;
        /// <summary>
        /// Not serialized, so it starts at 0 on load. The rotation controller sets it to 0 for
        /// default-store offers and to the set's SetPriority for timed offers. Higher values sort
        /// first.
        /// </summary>
        private int _priority = 0;
        /// <summary>
        /// Serialized, but every rebuild overwrites it with the offer's position among the offers
        /// added from its set. Lower values sort first within equal Priority.
        /// </summary>
        [SerializeField] private int _WithinSetPriority = 0;


        /// <summary>
        /// String fields start empty instead of null, so IAPSKUString.Equals and GetHashCode on a
        /// freshly created instance have a string to call on.
        /// </summary>
        public IAPContentInfo()
        {
            _IAPNameLocalizationKey = string.Empty;
            _IAPProductNameLocalizationKey = string.Empty;
            _IAPSKUString = string.Empty;
            _iapPictureScale = new Vector2();
            _IAPDescription = string.Empty;
            _altText1 = string.Empty;
            _altText2 = string.Empty;
        }

        public Utils.IAPTabCategory Category
        {
            get { return _category; }
        }

        public bool IsBigIap
        {
            get { return _isBigIap; }
        }


        public bool HasSpecialAvailabilityRequirement
        {
            get { return _SpecialAvailabilityRequirement; }
        }

        public string IAPNameLocalizationKey
        {
            get { return _IAPNameLocalizationKey; }
        }

        public string IAPProductNameLocalizationKey
        {
            get { return _IAPProductNameLocalizationKey; }
        }

        public string IAPSKUString
        {
            get { return _IAPSKUString; }
        }

        public GameObject ButtonPrefab
        {
            get { return _buttonPrefab; }
        }

        public Sprite IapPicture
        {
            get { return _iapPicture; }
        }

        public Sprite CoinPicture
        {
            get { return _coinPicture; }
        }

        public Vector2 IapPictureScale
        {
            get { return _iapPictureScale; }
        }

        public string IAPDescription
        {
            get { return _IAPDescription; }
        }

        public string[] IAPDescReplacementStrings
        {
            get { return _IAPDescReplacementStrings; }
        }

        public string AltText1
        {
            get { return _altText1; }
        }

        public string AltText2
        {
            get { return _altText2; }
        }

        public CarID[] CarContent
        {
            get { return _CarContent; }
        }

        public HelmetID[] HelmetContent
        {
            get { return _HelmetContent; }
        }

        public LevelID[] ArenaContent
        {
            get { return _ArenaContent; }
        }

        public int CoinAmount
        {
            get { return _coinAmount; }
        }

        public int EventCurrencyAmount
        {
            get { return _eventCurrencyAmount; }
        }

        public int Priority
        {
            get { return _priority; }
            set { _priority = value; }
        }

        public int WithinSetPriority
        {
            get { return _WithinSetPriority; }
            set { _WithinSetPriority = value; }
        }

        /// <summary>
        /// Returns false for null or for an object that is not an IAPContentInfo. Otherwise it does
        /// a case-sensitive ordinal comparison of the SKU strings.
        /// </summary>
        public override bool Equals(object o)
        {
            if (o == null)
            {
                return false;
            }
            var iapContentInfo = o as IAPContentInfo;
            // The object cast makes this a plain reference check that bypasses the overloaded ==
            // below.
            if ((object) iapContentInfo == null)
            {
                return false;
            }

            if (IAPSKUString.Equals(iapContentInfo.IAPSKUString))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Typed overload with the same SKU-only rule, used when the argument is statically an
        /// IAPContentInfo.
        /// </summary>
        public bool Equals(IAPContentInfo iapContentInfo)
        {
            if ((object) iapContentInfo == null)
            {
                return false;
            }

            if (IAPSKUString.Equals(iapContentInfo.IAPSKUString))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true for the same reference (including both null) and false when exactly one
        /// side is null. Otherwise it compares SKUs, so two different assets with SKU "a" are ==.
        /// </summary>
        public static bool operator ==(IAPContentInfo iapContentInfo1, IAPContentInfo iapContentInfo2)
        {
            if (ReferenceEquals(iapContentInfo1, iapContentInfo2))
            {
                return true;
            }

            if (((object) iapContentInfo1 == null) || ((object) iapContentInfo2 == null))
            {
                return false;
            }

            return iapContentInfo1.IAPSKUString.Equals(iapContentInfo2.IAPSKUString);
        }

        /// <summary>
        /// Exact negation of ==, written out case by case: same reference gives false, one null
        /// gives true, otherwise the SKUs must differ.
        /// </summary>
        public static bool operator !=(IAPContentInfo iapContentInfo1, IAPContentInfo iapContentInfo2)
        {
            if (ReferenceEquals(iapContentInfo1, iapContentInfo2))
            {
                return false;
            }

            if (((object) iapContentInfo1 == null) || ((object) iapContentInfo2 == null))
            {
                return true;
            }


            return !iapContentInfo1.IAPSKUString.Equals(iapContentInfo2.IAPSKUString);
        }

        /// <summary>
        /// Multiply-add combination of the SKU and name-key hashes, starting from 17 with factor
        /// 23. Integer overflow wraps, since C# arithmetic is unchecked by default.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 17;
            hash = hash * 23 + IAPSKUString.GetHashCode();
            hash = hash * 23 + IAPNameLocalizationKey.GetHashCode();
            return hash;
        }
    }
}
