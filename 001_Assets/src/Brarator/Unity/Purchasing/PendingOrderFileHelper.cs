/*
 * Stores the pending-order list as an XML file at one path through XmlHelper and reloads it on
 * startup. When no file exists, loading creates an empty list and saves it. When the file cannot
 * be deserialized, loading uses an empty list and does not save it. Both operations report failure
 * by returning false rather than throwing, so callers can retry or log.
 */
using System;
using NUtility.Shared.Logging;
using NUtility.Shared;
using UnityEngine;

namespace Brarator.Unity.Purchasing
{
    class PendingOrderFileHelper
    {
        #region Constructor
        public PendingOrderFileHelper(string filePath)
        {
            FilePath = filePath;
        }
        #endregion

        #region Properties
        public string FilePath { get; set; }

        /// <summary>
        /// Unscaled game time of the last successful save; a failed save leaves it unchanged.
        /// </summary>
        public float LastSaveTime { get; private set; }

        #endregion

        #region Public Functions
        /// <summary>
        /// Returns true with a usable list for a missing or unreadable XML file, and false for any
        /// other exception, which SbIapUtil.Start answers by retrying every frame.
        /// </summary>
        public bool TryLoadPendingOrders(out PendingOrders pendingOrders)
        {
            UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbIapUtil.TryLoadPendingOrders", "Start"));

            pendingOrders = null;
            try
            {
                pendingOrders = XmlHelper.LoadFromFile<PendingOrders>(FilePath, null);

                // A null result is treated as a missing file, and the new empty list is written at
                // once so the file exists afterwards; the save result is not checked, so true is
                // returned even if that write fails.
                if (pendingOrders == null)
                {
                    UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbIapUtil.TryLoadPendingOrders", "Order file not found, creating new one"));
                    pendingOrders = new PendingOrders();
                    TrySavePendingOrders(pendingOrders);
                }

                UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbIapUtil.TryLoadPendingOrders", "Complete"));
                return true;
            }
            catch (InvalidOperationException ex)
            {
                UnityEngine.Debug.Log(SbUnityLogger.LogFormat("PendingOrderFileHelper.TryLoadPendingOrders",
                    "Invalid XML, will create new, empty file with: " + ex.Message));

                // The unreadable content is not overwritten here; it is replaced on the next
                // successful save.
                pendingOrders = new PendingOrders();
                return true;
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.Log(SbUnityLogger.LogFormat("PendingOrderFileHelper.TryLoadPendingOrders",
                    "Pending Order Load failed with: " + ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Writes the whole list on each call, so every add, remove or character-name change
        /// rewrites the file; returns false on a serialization error or any other exception.
        /// </summary>
        public bool TrySavePendingOrders(PendingOrders pendingOrders)
        {
            UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbIapUtil.TrySavePendingOrders", "Start"));

            try
            {
                IBraratorLogger logger = SbLogManager.GetLogger();
                NUtility.Shared.XmlHelper.SaveToFile(logger, pendingOrders, true, FilePath, false);
                LastSaveTime = Time.unscaledTime;

                UnityEngine.Debug.Log(SbUnityLogger.LogFormat("SbIapUtil.TrySavePendingOrders", "Success"));
                return true;
            }
            catch(InvalidOperationException ex)
            {
                UnityEngine.Debug.Log(SbUnityLogger.LogFormat("PendingOrderFileHelper.TrySavePendingOrders",
                    "Could not serialize Pending Orders with: " + ex.Message));
                return false;
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.Log(SbUnityLogger.LogFormat("PendingOrderFileHelper.TrySavePendingOrders",
                    "Pending Order Save failed with: " + ex.Message));
                return false;
            }
        }
        #endregion
    }
}
