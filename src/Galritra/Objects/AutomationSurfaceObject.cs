using System;
using System.Collections.Generic;
using System.Globalization;
using Galritra.Data;
using Galritra.Messages;
using GalritraClassLib.Properties;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace Galritra.Objects
{
    /// <summary>
    /// An automation object: its state variables (AutoStateVars) follow the audio engine's, and it
    /// stores them into cues and recalls them from cues. Its section of a cue file is XmlAutoObjTag.
    /// </summary>
    public class AutomationSurfaceObject : SurfaceObject
    {
        /// <summary>Off while a recall runs, so that a recalled value is sent even when the engine holds it.</summary>
        public static bool reportOnDiff = true;

        /// <summary>How numbers are written in a cue file.</summary>
        public static IFormatProvider CultureNumberFormat = CultureInfo.InvariantCulture;

        [ThreadStatic]
        private static Dictionary<StaticCueData.CueSaveType, CueMaster> threadCueMasters;

        protected readonly object CueLock = new object();

        public AutomationSurfaceObject(DeviceManager dm) : base(dm)
        {
        }

        /// <summary>
        /// Replay scope bits added to every recall of this object (safes): 0x8 holds the fader and
        /// 0x10 the mute at their current values.
        /// </summary>
        public ulong FilterMask { get; set; }

        public string XmlAutoObjTag { get; set; }

        public virtual AutoStateVars getAutoSV(ushort svNumber)
        {
            return null;
        }

        /// <summary>The automation state variables are the ones messages and subscriptions name.</summary>
        public override StateVars getSV(ushort svNumber)
        {
            return getAutoSV(svNumber);
        }

        /// <summary>
        /// The handling every object has (BaseObject): a value from the engine is decoded into the
        /// state variable it names, a subscription links it. The subclasses' EntryPointMessage ends here.
        /// </summary>
        public ushort AutoEntryPointMessage(Message message)
        {
            return base.EntryPointMessage(message);
        }

        public virtual string GetAutoXmlTagFromSVid(uint svId)
        {
            return getAutoSV((ushort)svId).XmlTag;
        }

        public virtual string GetLiveData(uint svId)
        {
            return GetAudioDataFromSV(getAutoSV((ushort)svId));
        }

        /// <summary>The value the audio engine reported, as a cue file holds it.</summary>
        public string GetAudioDataFromSV(AutoStateVars sv)
        {
            return sv.CueValue();
        }

        public virtual void StoreRippleData(List<CueRippleParam> sourceParameterList, string fileLocation, CueMaster myCueMaster)
        {
        }

        /// <summary>
        /// Writes the values the engine reported for the state variables of svMap that
        /// sourceParameterList names into the cue file fileLocation, in place of the ones it held.
        /// </summary>
        protected void StoreRippleData<T>(Dictionary<T, AutoStateVars> svMap, List<CueRippleParam> sourceParameterList,
            string fileLocation, CueMaster myCueMaster)
        {
            foreach (AutoStateVars sv in svMap.Values)
            {
                if (sourceParameterList.Exists(p => p.ChannelName == sv.ChannelName && p.XmlAutoObjTag == XmlAutoObjTag && p.XmlTag == sv.XmlTag))
                {
                    myCueMaster.WriteCueValue(fileLocation, sv.ChannelName, XmlAutoObjTag, sv.XmlTag, sv.CueValue());
                }
            }
        }

        /// <summary>The cue master of this thread that stores cues of saveType.</summary>
        public static CueMaster GetThreadLocalCueMaster(StaticCueData.CueSaveType saveType)
        {
            if (threadCueMasters == null)
            {
                threadCueMasters = new Dictionary<StaticCueData.CueSaveType, CueMaster>();
            }
            if (!threadCueMasters.TryGetValue(saveType, out CueMaster cueMaster))
            {
                threadCueMasters[saveType] = cueMaster = new CueMaster();
            }
            return cueMaster;
        }

        /// <summary>
        /// Adds the values of svMap that cues save to the cue of saveType; SaveSyvotro then writes
        /// them into the section of their audio engine object.
        /// </summary>
        protected void StoreCueItem<T>(StaticCueData.CueSaveType saveType, Dictionary<T, AutoStateVars> svMap,
            StaticCueData.ChannelType channelType)
        {
            CueSyvoTro cue = GetThreadLocalCueMaster(saveType).SyvoTro;
            foreach (AutoStateVars sv in svMap.Values)
            {
                if (sv.SaveInCueFile)
                {
                    cue.AddValue(channelType, XmlAutoObjTag, sv.XmlTag, sv.CueValue());
                }
            }
        }

        /// <summary>
        /// Sends each value of svMap that the cue file cueLocation holds to the audio engine, within
        /// the replay scope (ReplayScope). A value that fails is logged and the others still go.
        /// </summary>
        protected void RecallCueItem<T>(Dictionary<T, AutoStateVars> svMap, string cueLocation, ulong replayScopeMask)
        {
            ulong scope = ReplayScope(replayScopeMask);
            lock (CueLock)
            {
                foreach (AutoStateVars sv in svMap.Values)
                {
                    if (!sv.SaveInCueFile)
                    {
                        continue;
                    }
                    try
                    {
                        string value = null;
                        CueMaster.ReadCueValue(cueLocation, null, sv.ChannelName, XmlAutoObjTag, sv.XmlTag, ref value);
                        if (value != null)
                        {
                            sv.SetFromCue(value);
                            sv.NotifySubscriber(true, scope, true);
                        }
                    }
                    catch (Exception exception)
                    {
                        Logger.Write(exception, ClassSettings.Default.ProcessName);
                    }
                }
            }
        }

        /// <summary>
        /// The scope a recall replays with: the low three bits of the one asked for (0 asks for 1),
        /// with FilterMask added when it is set.
        /// </summary>
        protected ulong ReplayScope(ulong replayScopeMask)
        {
            ulong scope = Math.Max(replayScopeMask, 1) & 7ul;
            return FilterMask > 0 ? FilterMask | scope : scope;
        }
    }
}
