/*
 * Declares the inspector-set web URL template and product data, plus the order utility and store
 * listener that the other partial creates and uses.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Debug = UnityEngine.Debug;

namespace Brarator.Unity.Purchasing
{
    public partial class SbIapManager : SbManager<SbIapManager>
    {
        #region Member Variables

        public string iapWebUrl;

        public SbIapData iapData;

        private ISbIapUtil _iapUtil;

        private SbIapStoreListenerBase _storeListener;

        private bool _useWebSite;

        #endregion
    }
}
