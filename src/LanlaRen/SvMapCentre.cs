using System;
using System.Collections.Generic;
using System.Linq;
using static Galritra.Objects.StateVariablesIds.StateVariableIDs;
using Galritra.Objects;
using System.Diagnostics;
using System.Runtime.Serialization;
using Microsoft.Practices.EnterpriseLibrary.Logging;

using System.Net.Sockets;

namespace LanlaRen
{
    #region SvMapCentre
    /// <summary>
    /// SvMapCentre is a helper class that provides the get/set methods for the SamSurface device's SVs using a HashMap.
    /// </summary>
    public class SvMapCentre : Dictionary<SamSurfaceDeviceIDs, StateVars>
    {
        /// <summary>
        /// Category name passed with every Logger.Write call in this class, so these entries can be
        /// filtered together.
        /// </summary>
        private const string STR_SamSurface = "SamSurface";

        #region Constructors
        /// <summary>
        /// All constructors are private, so Create is the only way for outside code to get an
        /// instance.
        /// </summary>
        private SvMapCentre() { }
        private SvMapCentre(int capacity) : base(capacity) { }
        private SvMapCentre(IEqualityComparer<SamSurfaceDeviceIDs> comparer) : base(comparer) { }
        private SvMapCentre(int capacity, IEqualityComparer<SamSurfaceDeviceIDs> comparer) : base(capacity, comparer) { }
        private SvMapCentre(IDictionary<SamSurfaceDeviceIDs, StateVars> dictionary) : base(dictionary) { }
        private SvMapCentre(IDictionary<SamSurfaceDeviceIDs, StateVars> dictionary, IEqualityComparer<SamSurfaceDeviceIDs> comparer) : base(dictionary, comparer) { }
        private SvMapCentre(SerializationInfo info, StreamingContext context) : base(info, context) { }
        #endregion Constructors
        #region public static methods

        /// <summary>
        /// Factory - consumer of the SvMapCentre class may only create instances of this class via this method
        /// </summary>
        /// <returns>SvMapCentre instance</returns>
        public static SvMapCentre Create()
        {
            Logger.Write("SvMapCentre:Create", STR_SamSurface);
            return new SvMapCentre();
        }
        #endregion public static methods
        #region overridden Dictionary base class methods

        /// <summary>
        /// Enforces SV to be a StringSV
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void Add(SamSurfaceDeviceIDs key, StateVarsString value)
        {
            Debug.Assert(value != null, "value is null.");
            Logger.Write(string.Format("SvMapCentre:Add '{0}' '{1}'", key, value), STR_SamSurface);
            // Dictionary.Add throws ArgumentException if the key is already present; the entry is
            // not replaced.
            base.Add(key, value);
        }

        /// <summary>
        /// Enforces SV to be a SwitchSV
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void Add(SamSurfaceDeviceIDs key, StateVarsSwitch value)
        {
            Debug.Assert(value != null, "value is null.");
            Logger.Write(string.Format("SvMapCentre:Add '{0}' '{1}'", key, value), STR_SamSurface);
            base.Add(key, value);
        }

        #endregion overridden Dictionary base class methods
        #region DATA Transfers, get/set methods

        /// <summary>
        /// Gets the string value from a StringSV instance
        /// </summary>
        /// <param name="svID"></param>
        /// <returns></returns>
        public string GetStringValue(SamSurfaceDeviceIDs svID)
        {
            string stringValue = string.Empty;
            StateVars sv = GetSV(svID);
            // A missing ID has already been logged by GetSV, so no further logging happens here.
            if (sv != null)
                stringValue = ((StateVarsString)sv).Data;
            return stringValue;
        }

        /// <summary>
        /// Gets the StSv instance from the Dictionary
        /// </summary>
        /// <param name="svID">SV identifier</param>
        /// <returns>the SV instance, or null if it is not found</returns>
        public virtual StateVars GetSV(SamSurfaceDeviceIDs svID)
        {
            StateVars state = null;
            // TryGetValue leaves state null on a miss, and the miss is logged without the
            // SamSurface category.
            if (!this.TryGetValue(svID, out state))
                Logger.Write(String.Format("SV NOT FOUND: {0}", svID));
            return state;
        }

        /// <summary>
        /// Gets the switch value from a SwitchSV instance
        /// </summary>
        /// <param name="svID"></param>
        /// <returns></returns>
        public byte GetSwitchValue(SamSurfaceDeviceIDs svID)
        {
            byte switchValue = 0;
            StateVars sv = GetSV(svID);
            if (sv != null)
                switchValue = ((StateVarsSwitch)sv).Data;
            return switchValue;
        }

        /// <summary>
        /// Each SV received from THE SamSurface device must have the parent set so the device can navigate to the State.
        /// </summary>
        public void SetParent(SamSurfaceDm parent)
        {
            Debug.Assert(parent != null, "parent is null.");
            Logger.Write("SvMapCentre:SetParent", STR_SamSurface);
            foreach (System.Collections.Generic.KeyValuePair<SamSurfaceDeviceIDs, StateVars> entry in this)
            {
                StateVars sv = entry.Value;
                // Assigning a property on each value does not change the dictionary, so changing
                // it during the foreach is allowed.
                sv.Parent = parent;
            }
        }

        /// <summary>
        /// Sets the string value of the designated instance of a StringSV and then fires the Notify event
        /// </summary>
        /// <param name="svID"></param>
        /// <param name="newDataValue">new data value to set</param>
        public void SetStringValue(SamSurfaceDeviceIDs svID, string newDataValue)
        {
            Debug.Assert(newDataValue != null, "newDataValue is null.");
            Logger.Write(String.Format("SvMapCentre:SetStringValue: '{0}' '{1}'", svID, newDataValue), STR_SamSurface);
            
            StateVars sv = GetSV(svID);
            if (sv != null)
                ((StateVarsString)sv).SetAndNotify(newDataValue);
        }

        /// <summary>
        /// Sets the switch value of the designated instance of a StateVarsSwitch and then fires the Notify event
        /// </summary>
        /// <param name="svID"></param>
        /// <param name="newDataValue">new data value to set</param>
        public void SetSwitchValue(SamSurfaceDeviceIDs svID, byte newDataValue)
        {
            Logger.Write(String.Format("SvMapCentre:SetSwitchValue: '{0}' '{1}'", svID, newDataValue), STR_SamSurface);
            StateVars sv = GetSV(svID);
            if (sv != null)
                ((StateVarsSwitch)sv).SetAndNotify(newDataValue);
        }
        /// <summary>
        /// Sets the percentage value of the designated instance of a StateVarsPercentage and then fires the Notify event
        /// </summary>
        /// <param name="svID"></param>
        /// <param name="newDataValue">new data value to set</param>
        public void SetPercentageValue(SamSurfaceDeviceIDs svID, float newDataValue)
        {
            Logger.Write(String.Format("SvMapCentre:SetPercentageValue: '{0}' '{1}'", svID, newDataValue), STR_SamSurface);
            StateVars sv = GetSV(svID);
            StateVarsPercentage s = (StateVarsPercentage)sv;
            // The value is still set when there are no subscribers; only a warning is logged.
            if (s != null && s.SubscriberList.Count == 0)
                Logger.Write("SetPercentageValue: warning - no subscribers!");

            if (sv != null)
                ((StateVarsPercentage)sv).SetAndNotify(newDataValue);
        }
        /// <summary>
        /// Sets the Gain value of the designated instance of a StateVarsGain and then fires the Notify event
        /// </summary>
        /// <param name="svID"></param>
        /// <param name="newDataValue">new data value to set</param>
        public void SetGainValue(SamSurfaceDeviceIDs svID, float newDataValue)
        {
            Logger.Write(String.Format("SvMapCentre:SetGainValue: '{0}' '{1}'", svID, newDataValue), STR_SamSurface);
            StateVars sv = GetSV(svID);
            // Casting null gives null, so a missing ID is caught by the null checks. An entry of
            // another type throws here.
            StateVarsGain svga = (StateVarsGain)sv;
            if (svga != null && svga.SubscriberList.Count == 0)
                Logger.Write("SetGainValue: warning - no subscribers!");

            if (svga != null)
            {
                svga.Data = newDataValue;
                svga.NotifySubscriber();
            }
        }

        #endregion DATA Transfers, get/set methods
    }
    #endregion SvMapCentre
}
