/*
 * Keeps a named, ordered list of Assignment links and pushes them to a SurfaceDevice. ActivateSet
 * calls AssignControlToAudio for each entry and DeActivateSet calls UnAssignControlToAudio for
 * each, and the Active flag lets each of these run only when the set is in the opposite state.
 * Entries can be stored without linking or added and linked at once. The remove methods unlink and
 * drop a single matching entry whatever Active is. Exceptions during activation, deactivation and
 * renaming are logged, not rethrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Galritra;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using static Galritra.Messages.Message;

namespace Galritra.Objects
{
    public class AssignmentSet
    {
        /// <summary>
        /// Untyped list that only the add methods fill, each time with an Assignment; the loops
        /// still check the exact runtime type before casting.
        /// </summary>
        private ArrayList myList;
        /// <summary>
        /// Set to true only after ActivateSet's loop finishes and to false only after
        /// DeActivateSet's loop finishes; it gates both methods so a set is not linked or unlinked
        /// twice in a row.
        /// </summary>
        public bool Active { get; set; }
        public SurfaceDevice DeviceManager { get; set; }
        public string Name { get; set; }
        public int StripIndex { get; set; }

        /// <summary>
        /// The set starts empty and inactive; the asserts exist only in debug builds.
        /// </summary>
        public AssignmentSet(string assName, Galritra.SurfaceDevice Dm)
        {
            System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(assName), "assName is null or empty.");
            System.Diagnostics.Debug.Assert(Dm != null, "DM is null.");

            Name = assName;
            myList = new ArrayList();
            DeviceManager = Dm;
            Active = false;
        }

        /// <summary>
        /// Links every entry in list order and then marks the set active; if any call throws, the
        /// remaining entries are skipped and the message is logged.
        /// </summary>
        public void ActivateSet()
        {
            try
            {
                if (!Active)
                {
                    foreach (Object TmpObj in myList)
                    {
                        if (TmpObj.GetType() == typeof(Assignment))
                        {
                            Assignment tempAssignment = (Assignment)TmpObj;
                            // Every entry is linked by its SV IDs and event mode, whatever its
                            // control code.
                            DeviceManager.AssignControlToAudio(
                                tempAssignment.SurfaceCtrlName,
                                tempAssignment.AudioChannelName,
                                tempAssignment.AudioSubscriberSvID,
                                tempAssignment.SurfaceEventSvID,
                                tempAssignment.SurfaceStatusSvID,
                                tempAssignment.EventMode);
                        }
                    }
                    // Set only after the loop, so a failure partway leaves Active false and the
                    // next call starts again from the first entry, linking the earlier ones once
                    // more.
                    Active = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Write(string.Format("C:\\Galritra-Digital\\GalritraClassLib\\Objects\\AssignmentSet.cs ActivateSet(): {0}",
                    ex.Message));
            }
        }

        /// <summary>
        /// Stores an entry without linking it; while Active is true ActivateSet returns at once, so
        /// an entry added now is not linked by that method.
        /// </summary>
        public void AddAssignment(string SurfaceCtrlName, string AudioChannelName, ushort AudioSubscriberSvID, ushort SurfaceEventSvID, ushort SurfaceStatusSvID,
            Galritra.Messages.Message.eConnectionControlCodes Contype = Galritra.Messages.Message.eConnectionControlCodes.Connect,
            Galritra.Messages.Message.eEventMode EventMode = Galritra.Messages.Message.eEventMode.ValueChanged)
        {
            System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(SurfaceCtrlName), "SurfaceCtrlName is null or empty.");
            System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(AudioChannelName), "AudioChannelName is null or empty.");

            Assignment temp = new Assignment(SurfaceCtrlName, AudioChannelName, AudioSubscriberSvID, SurfaceEventSvID,
                    SurfaceStatusSvID, Contype, EventMode);
            myList.Add(temp);
        }

        /// <summary>
        /// Reuses SurfaceEventSvID as the status SV ID and fixes Connect and ValueChanged:
        /// AddAssignment("Fader1", "Ch1", 10, 20) stores subscriber 10, event 20 and status 20.
        /// </summary>
        public void AddAssignment(string SurfaceCtrlName, string AudioChannelName, ushort AudioSubscriberSvID, ushort SurfaceEventSvID)
        {
            System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(SurfaceCtrlName), "SurfaceCtrlName is null or empty.");
            System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(AudioChannelName), "AudioChannelName is null or empty.");

            Assignment temp = new Assignment(SurfaceCtrlName, AudioChannelName, AudioSubscriberSvID, SurfaceEventSvID,
                    SurfaceEventSvID, Galritra.Messages.Message.eConnectionControlCodes.Connect,
                    Galritra.Messages.Message.eEventMode.ValueChanged);
            myList.Add(temp);
        }

        /// <summary>
        /// Unlinks and drops only the first entry whose subscriber SV ID matches; with no match
        /// nothing happens and nothing reports it.
        /// </summary>
        public void RemoveandDeactivateAssignment(ushort AudioSubscriberSvID)
        {
            foreach (object TmpObj in myList)
            {
                if (TmpObj.GetType() == typeof(Assignment))
                {
                    Assignment tempAssignment = (Assignment)TmpObj;
                    if (tempAssignment.AudioSubscriberSvID == AudioSubscriberSvID)
                    {
                        // Removing inside the foreach works only because the method returns before
                        // the enumerator advances; ArrayList's enumerator throws
                        // InvalidOperationException if iteration goes on after the list changes.
                        // The next two overloads rely on the same early return.
                        myList.Remove(TmpObj);
                        DeviceManager.UnAssignControlToAudio(tempAssignment.SurfaceCtrlName,
                            tempAssignment.AudioChannelName,
                            tempAssignment.AudioSubscriberSvID,
                            tempAssignment.SurfaceEventSvID,
                            tempAssignment.SurfaceStatusSvID);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Compares control names with ordinal, case-sensitive string equality and removes only the
        /// first match; it returns 1 on removal and 0 when no entry has that name. Later entries
        /// for the same control stay in place.
        /// </summary>
        public int RemoveandDeactivateAssignment(string SurfaceCtrlName)
        {
            foreach (object TmpObj in myList)
            {
                if (TmpObj.GetType() == typeof(Assignment))
                {
                    Assignment tempAssignment = (Assignment)TmpObj;
                    if (tempAssignment.SurfaceCtrlName == SurfaceCtrlName)
                    {
                        myList.Remove(TmpObj);
                        DeviceManager.UnAssignControlToAudio(tempAssignment.SurfaceCtrlName,
                            tempAssignment.AudioChannelName,
                            tempAssignment.AudioSubscriberSvID,
                            tempAssignment.SurfaceEventSvID,
                            tempAssignment.SurfaceStatusSvID);
                        return 1;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Both the control name and the event SV ID must match, so one link can be removed from a
        /// control that has several event IDs; it returns 1 on removal and 0 otherwise.
        /// </summary>
        public int RemoveandDeactivateAssignment(string SurfaceCtrlName, ushort SurfaceEventSvID)
        {
            foreach (object TmpObj in myList)
            {
                if (TmpObj.GetType() == typeof(Assignment))
                {
                    Assignment tempAssignment = (Assignment)TmpObj;
                    if (tempAssignment.SurfaceCtrlName == SurfaceCtrlName)
                    {
                        if (tempAssignment.SurfaceEventSvID == SurfaceEventSvID)
                        {
                            myList.Remove(TmpObj);
                            DeviceManager.UnAssignControlToAudio(tempAssignment.SurfaceCtrlName,
                                tempAssignment.AudioChannelName,
                                tempAssignment.AudioSubscriberSvID,
                                tempAssignment.SurfaceEventSvID,
                                tempAssignment.SurfaceStatusSvID);
                            return 1;
                        }
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Adds the entry and links it at once, even when the set is inactive, and leaves Active
        /// unchanged; a later ActivateSet on an inactive set links this entry a second time.
        /// </summary>
        public void AddandActivateAssignment(string SurfaceCtrlName, string AudioChannelName, ushort AudioSubscriberSvID, ushort SurfaceEventSvID, ushort SurfaceStatusSvID,
            Galritra.Messages.Message.eConnectionControlCodes Contype = Galritra.Messages.Message.eConnectionControlCodes.Connect,
            Galritra.Messages.Message.eEventMode EventMode = Galritra.Messages.Message.eEventMode.ValueChanged)
        {
            System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(SurfaceCtrlName), "SurfaceCtrlName is null or empty.");
            System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(AudioChannelName), "AudioChannelName is null or empty.");

            Assignment temp = new Assignment(SurfaceCtrlName, AudioChannelName, AudioSubscriberSvID, SurfaceEventSvID,
                                           SurfaceStatusSvID, Contype, EventMode);
            myList.Add(temp);
            DeviceManager.AssignControlToAudio(temp.SurfaceCtrlName, temp.AudioChannelName, temp.AudioSubscriberSvID,
                                            temp.SurfaceEventSvID, temp.SurfaceStatusSvID, temp.EventMode);
        }

        /// <summary>
        /// Only empties the list: it makes no UnAssignControlToAudio calls and leaves Active as it
        /// was, so a later DeActivateSet finds nothing to unlink.
        /// </summary>
        public void ClearSet()
        {
            myList.Clear();
        }

        /// <summary>
        /// Unlinks each entry in list order and clears Active, but only while Active is true; an
        /// active empty set simply becomes inactive. If a call throws, the message is logged and
        /// Active stays true.
        /// </summary>
        public void DeActivateSet()
        {
            try
            {
                if (Active)
                {
                    if (myList.Count != 0)
                        foreach (Object TmpObj in myList)
                        {
                            if (TmpObj.GetType() == typeof(Assignment))
                            {
                                Assignment tempAssignment = (Assignment)TmpObj;
                                DeviceManager.UnAssignControlToAudio(tempAssignment.SurfaceCtrlName,
                                    tempAssignment.AudioChannelName,
                                    tempAssignment.AudioSubscriberSvID,
                                    tempAssignment.SurfaceEventSvID,
                                    tempAssignment.SurfaceStatusSvID);
                            }
                        }
                    Active = false;
                }
            }
            catch (Exception ex)
            {
                Logger.Write(string.Format("C:\\Galritra-Digital\\GalritraClassLib\\Objects\\AssignmentSet.cs DeActivateSet(): {0}",
                    ex.Message));
            }
        }

        /// <summary>
        /// Renames every entry whose channel name matches, not just the first, and only in this
        /// list; links already made are not touched here, and later unlink calls pass the new name.
        /// </summary>
        public void RenameAudioChannel(string CurrentName, string NewName)
        {
            System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(CurrentName), "CurrentName is null or empty.");
            System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(NewName), "NewName is null or empty.");

            try
            {
                foreach (Object TmpObj in myList)
                {
                    if (TmpObj.GetType() == typeof(Assignment))
                    {
                        Assignment tempAssignment = (Assignment)TmpObj;
                        if (tempAssignment.AudioChannelName == CurrentName)
                        {
                            tempAssignment.AudioChannelName = NewName;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the full exception text under the process name from ClassSettings, while
                // the activation methods log only the message.
                Logger.Write(ex.ToString(),
                    GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
            }
        }

        /// <summary>
        /// Reads index 0 without a check, so an empty set throws ArgumentOutOfRangeException, and
        /// the entry is cast straight to Assignment.
        /// </summary>
        public string getFirstAudioName()
        {
            Assignment tempAssignment = (Assignment)myList[0];

            return tempAssignment.AudioChannelName;
        }
    }
}
