/*
 * Keeps the state variables of 28 buses, A to Z and then AA and AB, with seven per bus: left and
 * right name, left and right mode, a width switch, and left and right source. The constructor
 * walks SvDataTable and puts one string or switch state variable for each row into SvMap under
 * that row's BusesSvIds value. The setter methods turn a bus number into an ID, as a multiple of
 * seven plus a fixed offset, then write Data and call NotifySubscriber.
 * CreateAssignmentSetForBusesSetup links the same IDs to audio rack parameters, and
 * EntryPointMessage decodes COMMIT messages into the matching variable.
 */
using System;
using System.Collections.Generic;
using Galritra.Objects;
using Galritra.Messages;
using Galritra;
using BaseObject = Galritra.Objects.BaseObject;
using GalritraClassLib.Properties;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace LanlaRen
{
    public class BusesCtrlObj : SurfaceObject
    {
        /// <summary>
        /// Backing field of MyDeviceManager. The constructor fills it from dm, and
        /// CreateAssignmentSetForBusesSetup later casts it to SurfaceDevice.
        /// </summary>
        private DeviceManager m_DeviceManager; // Device Manger field

        /// <summary>
        /// Holds the set built by the latest CreateAssignmentSetForBusesSetup call; each call
        /// replaces it with a new set.
        /// </summary>
        private AssignmentSet AssChannelIpBuses;

        /// <summary>
        /// Filled once by the constructor, with one entry per SvDataTable row. The setters,
        /// EntryPointMessage and getSV all read it, and none of them add entries, so an ID missing
        /// here stays missing.
        /// </summary>
        public Dictionary<BusesSvIds, StateVars> SvMap = new Dictionary<BusesSvIds, StateVars>();
        /// <summary>
        /// Keyed by the same IDs as SvMap and read only in EntryPointMessage.
        /// </summary>
        public Dictionary<BusesSvIds, Object> WindObjMap = new Dictionary<BusesSvIds, Object>();

        /// <summary>
        /// Each row is a pair: column 0 is a BusesSvIds value, and column 1 is the
        /// BusStateVarsTypes value that picks the state variable class. There are 28 groups of
        /// seven rows, 196 rows in all. Every Name row is BusSvString and every other row is
        /// BusSvSwitch. Row IDs must be unique, because the constructor adds each one to SvMap with
        /// Dictionary.Add.
        /// </summary>
        public static ushort[,] SvDataTable =
        {
            //Unpacked Bus A&B
            { (ushort)BusesSvIds.BusA_LeftName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusA_LeftMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusA_WidthMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusA_LeftSource, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusA_RightName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusA_RightMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusA_RightSource, (ushort)BusStateVarsTypes.BusSvSwitch },

            { (ushort)BusesSvIds.BusB_LeftName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusB_LeftMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusB_WidthMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusB_LeftSource, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusB_RightName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusB_RightMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusB_RightSource, (ushort)BusStateVarsTypes.BusSvSwitch },

            { (ushort)BusesSvIds.BusC_LeftName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusC_LeftMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusC_WidthMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusC_LeftSource, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusC_RightName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusC_RightMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusC_RightSource, (ushort)BusStateVarsTypes.BusSvSwitch },

            { (ushort)BusesSvIds.BusD_LeftName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusD_LeftMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusD_WidthMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusD_LeftSource, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusD_RightName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusD_RightMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusD_RightSource, (ushort)BusStateVarsTypes.BusSvSwitch },

            { (ushort)BusesSvIds.BusE_LeftName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusE_LeftMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusE_WidthMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusE_LeftSource, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusE_RightName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusE_RightMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusE_RightSource, (ushort)BusStateVarsTypes.BusSvSwitch },

            { (ushort)BusesSvIds.BusF_LeftName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusF_LeftMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusF_WidthMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusF_LeftSource, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusF_RightName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusF_RightMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusF_RightSource, (ushort)BusStateVarsTypes.BusSvSwitch },

            { (ushort)BusesSvIds.BusG_LeftName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusG_LeftMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusG_WidthMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusG_LeftSource, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusG_RightName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusG_RightMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusG_RightSource, (ushort)BusStateVarsTypes.BusSvSwitch },

            { (ushort)BusesSvIds.BusH_LeftName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusH_LeftMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusH_WidthMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusH_LeftSource, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusH_RightName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusH_RightMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusH_RightSource, (ushort)BusStateVarsTypes.BusSvSwitch },

            { (ushort)BusesSvIds.BusI_LeftName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusI_LeftMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusI_WidthMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusI_LeftSource, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusI_RightName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusI_RightMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusI_RightSource, (ushort)BusStateVarsTypes.BusSvSwitch },

            { (ushort)BusesSvIds.BusJ_LeftName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusJ_LeftMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusJ_WidthMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusJ_LeftSource, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusJ_RightName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusJ_RightMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusJ_RightSource, (ushort)BusStateVarsTypes.BusSvSwitch },

            { (ushort)BusesSvIds.BusK_LeftName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusK_LeftMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusK_WidthMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusK_LeftSource, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusK_RightName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusK_RightMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusK_RightSource, (ushort)BusStateVarsTypes.BusSvSwitch },

            { (ushort)BusesSvIds.BusL_LeftName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusL_LeftMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusL_WidthMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusL_LeftSource, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusL_RightName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusL_RightMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusL_RightSource, (ushort)BusStateVarsTypes.BusSvSwitch },

            { (ushort)BusesSvIds.BusM_LeftName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusM_LeftMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusM_WidthMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusM_LeftSource, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusM_RightName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusM_RightMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusM_RightSource, (ushort)BusStateVarsTypes.BusSvSwitch },

            { (ushort)BusesSvIds.BusN_LeftName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusN_LeftMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusN_WidthMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusN_LeftSource, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusN_RightName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusN_RightMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusN_RightSource, (ushort)BusStateVarsTypes.BusSvSwitch },

            { (ushort)BusesSvIds.BusO_LeftName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusO_LeftMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusO_WidthMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusO_LeftSource, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusO_RightName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusO_RightMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusO_RightSource, (ushort)BusStateVarsTypes.BusSvSwitch },

            { (ushort)BusesSvIds.BusP_LeftName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusP_LeftMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusP_WidthMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusP_LeftSource, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusP_RightName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusP_RightMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusP_RightSource, (ushort)BusStateVarsTypes.BusSvSwitch },

            { (ushort)BusesSvIds.BusQ_LeftName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusQ_LeftMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusQ_WidthMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusQ_LeftSource, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusQ_RightName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusQ_RightMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusQ_RightSource, (ushort)BusStateVarsTypes.BusSvSwitch },

            { (ushort)BusesSvIds.BusR_LeftName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusR_LeftMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusR_WidthMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusR_LeftSource, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusR_RightName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusR_RightMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusR_RightSource, (ushort)BusStateVarsTypes.BusSvSwitch },


            { (ushort)BusesSvIds.BusS_LeftName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusS_LeftMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusS_WidthMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusS_LeftSource, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusS_RightName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusS_RightMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusS_RightSource, (ushort)BusStateVarsTypes.BusSvSwitch },

            { (ushort)BusesSvIds.BusT_LeftName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusT_LeftMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusT_WidthMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusT_LeftSource, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusT_RightName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusT_RightMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusT_RightSource, (ushort)BusStateVarsTypes.BusSvSwitch },

            { (ushort)BusesSvIds.BusU_LeftName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusU_LeftMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusU_WidthMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusU_LeftSource, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusU_RightName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusU_RightMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusU_RightSource, (ushort)BusStateVarsTypes.BusSvSwitch },

            { (ushort)BusesSvIds.BusV_LeftName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusV_LeftMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusV_WidthMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusV_LeftSource, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusV_RightName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusV_RightMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusV_RightSource, (ushort)BusStateVarsTypes.BusSvSwitch },

            { (ushort)BusesSvIds.BusW_LeftName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusW_LeftMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusW_WidthMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusW_LeftSource, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusW_RightName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusW_RightMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusW_RightSource, (ushort)BusStateVarsTypes.BusSvSwitch },

            { (ushort)BusesSvIds.BusX_LeftName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusX_LeftMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusX_WidthMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusX_LeftSource, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusX_RightName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusX_RightMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusX_RightSource, (ushort)BusStateVarsTypes.BusSvSwitch },

            { (ushort)BusesSvIds.BusY_LeftName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusY_LeftMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusY_WidthMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusY_LeftSource, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusY_RightName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusY_RightMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusY_RightSource, (ushort)BusStateVarsTypes.BusSvSwitch },

            { (ushort)BusesSvIds.BusZ_LeftName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusZ_LeftMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusZ_WidthMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusZ_LeftSource, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusZ_RightName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusZ_RightMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusZ_RightSource, (ushort)BusStateVarsTypes.BusSvSwitch },

            { (ushort)BusesSvIds.BusAA_LeftName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusAA_LeftMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusAA_WidthMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusAA_LeftSource, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusAA_RightName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusAA_RightMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusAA_RightSource, (ushort)BusStateVarsTypes.BusSvSwitch },

            { (ushort)BusesSvIds.BusAB_LeftName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusAB_LeftMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusAB_WidthMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusAB_LeftSource, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusAB_RightName, (ushort)BusStateVarsTypes.BusSvString },
            { (ushort)BusesSvIds.BusAB_RightMode, (ushort)BusStateVarsTypes.BusSvSwitch },
            { (ushort)BusesSvIds.BusAB_RightSource, (ushort)BusStateVarsTypes.BusSvSwitch },
        };
        ///  Unpacked buses Mixer List:
        ///  
        ///  The mixer list contains a section of state variables that is used to set up unpacked (standard and HMD) buses that can be requested by the client
        ///  
        ///  The structure or type is used to set up the state variables and assign the to the Buses Object.   
        ///    
        ///      Left channel name
        ///        Left channel Mono Inputs or Stereo/Width
        ///        Left channel Source
        ///      Right channel name
        ///        Right channel Mono Inputs or Stereo/Width
        ///        Right channel Source
        ///     etc


        public enum BusStateVarsTypes : ushort
        {
            /// <summary>
            /// Only BusSvString and BusSvSwitch occur in SvDataTable, so the constructor's other
            /// cases create nothing with the current table. A value outside 0 to 7 matches no case
            /// at all.
            /// </summary>
            BusSvByte     = 0,
            BusSvFreq     = 1,
            BusSvGain     = 2,
            BusSvQ        = 3,
            BusSvSwitch   = 4,
            BusSvString   = 5,
            BusSvTime     = 6,
            BusSvDegrees  = 7,
        }        
        
        public enum BusesSvIds : ushort
        {
            /// <summary>
            /// IDs run without gaps from 0 to 195, seven per bus, at offsets 0 LeftName, 1
            /// LeftMode, 2 WidthMode, 3 LeftSource, 4 RightName, 5 RightMode and 6 RightSource. The
            /// setters and CreateAssignmentSetForBusesSetup compute IDs as the offset plus 7 times
            /// a zero-based bus number, so this order and spacing must stay as they are. Example:
            /// bus C is number 2, so its RightMode is 5 + 2 * 7 = 19.
            /// </summary>
            BusA_LeftName =    0,
            BusA_LeftMode =    1,
            BusA_WidthMode =   2,
            BusA_LeftSource =  3,
            BusA_RightName =   4,
            BusA_RightMode =   5,
            BusA_RightSource = 6,

            BusB_LeftName =    7,
            BusB_LeftMode =    8,
            BusB_WidthMode =   9,
            BusB_LeftSource = 10,
            BusB_RightName =  11,
            BusB_RightMode =  12,
            BusB_RightSource= 13,

            BusC_LeftName =   14,
            BusC_LeftMode =   15,
            BusC_WidthMode =  16,
            BusC_LeftSource = 17,
            BusC_RightName =  18,
            BusC_RightMode =  19,
            BusC_RightSource= 20,

            BusD_LeftName =   21,
            BusD_LeftMode =   22,
            BusD_WidthMode =  23,
            BusD_LeftSource = 24,
            BusD_RightName =  25,
            BusD_RightMode =  26,
            BusD_RightSource= 27,

            BusE_LeftName =   28,
            BusE_LeftMode =   29,
            BusE_WidthMode =  30,
            BusE_LeftSource = 31,
            BusE_RightName =  32,
            BusE_RightMode =  33,
            BusE_RightSource= 34,

            BusF_LeftName =   35,
            BusF_LeftMode =   36,
            BusF_WidthMode =  37,
            BusF_LeftSource = 38,
            BusF_RightName =  39,
            BusF_RightMode =  40,
            BusF_RightSource= 41,

            BusG_LeftName =   42,
            BusG_LeftMode =   43,
            BusG_WidthMode =  44,
            BusG_LeftSource = 45,
            BusG_RightName =  46,
            BusG_RightMode =  47,
            BusG_RightSource= 48,

            BusH_LeftName =   49,
            BusH_LeftMode =   50,
            BusH_WidthMode =  51,
            BusH_LeftSource = 52,
            BusH_RightName =  53,
            BusH_RightMode =  54,
            BusH_RightSource= 55,

            BusI_LeftName =   56,
            BusI_LeftMode =   57,
            BusI_WidthMode =  58,
            BusI_LeftSource = 59,
            BusI_RightName =  60,
            BusI_RightMode =  61,
            BusI_RightSource= 62,

            BusJ_LeftName =   63,
            BusJ_LeftMode =   64,
            BusJ_WidthMode =  65,
            BusJ_LeftSource = 66,
            BusJ_RightName =  67,
            BusJ_RightMode =  68,
            BusJ_RightSource= 69,

            BusK_LeftName =   70,
            BusK_LeftMode =   71,
            BusK_WidthMode =  72,
            BusK_LeftSource = 73,
            BusK_RightName =  74,
            BusK_RightMode =  75,
            BusK_RightSource= 76,

            BusL_LeftName =   77,
            BusL_LeftMode =   78,
            BusL_WidthMode =  79,
            BusL_LeftSource = 80,
            BusL_RightName =  81,
            BusL_RightMode =  82,
            BusL_RightSource= 83,

            BusM_LeftName =   84,
            BusM_LeftMode =   85,
            BusM_WidthMode =  86,
            BusM_LeftSource = 87,
            BusM_RightName =  88,
            BusM_RightMode =  89,
            BusM_RightSource= 90,

            BusN_LeftName =   91,
            BusN_LeftMode =   92,
            BusN_WidthMode =  93,
            BusN_LeftSource = 94,
            BusN_RightName =  95,
            BusN_RightMode =  96,
            BusN_RightSource= 97,

            BusO_LeftName =   98,
            BusO_LeftMode =   99,
            BusO_WidthMode =  100,
            BusO_LeftSource = 101,
            BusO_RightName =  102,
            BusO_RightMode =  103,
            BusO_RightSource= 104,

            BusP_LeftName =   105,
            BusP_LeftMode =   106,
            BusP_WidthMode =  107,
            BusP_LeftSource = 108,
            BusP_RightName =  109,
            BusP_RightMode =  110,
            BusP_RightSource= 111,

            BusQ_LeftName =   112,
            BusQ_LeftMode =   113,
            BusQ_WidthMode =  114,
            BusQ_LeftSource = 115,
            BusQ_RightName =  116,
            BusQ_RightMode =  117,
            BusQ_RightSource= 118,

            BusR_LeftName =   119,
            BusR_LeftMode =   120,
            BusR_WidthMode =  121,
            BusR_LeftSource = 122,
            BusR_RightName =  123,
            BusR_RightMode =  124,
            BusR_RightSource= 125,

            BusS_LeftName =   126,
            BusS_LeftMode =   127,
            BusS_WidthMode =  128,
            BusS_LeftSource = 129,
            BusS_RightName =  130,
            BusS_RightMode =  131,
            BusS_RightSource= 132,

            BusT_LeftName =   133,
            BusT_LeftMode =   134,
            BusT_WidthMode =  135,
            BusT_LeftSource = 136,
            BusT_RightName =  137,
            BusT_RightMode =  138,
            BusT_RightSource= 139,

            BusU_LeftName =   140,
            BusU_LeftMode =   141,
            BusU_WidthMode =  142,
            BusU_LeftSource = 143,
            BusU_RightName =  144,
            BusU_RightMode =  145,
            BusU_RightSource= 146,

            BusV_LeftName =   147,
            BusV_LeftMode =   148,
            BusV_WidthMode =  149,
            BusV_LeftSource = 150,
            BusV_RightName =  151,
            BusV_RightMode =  152,
            BusV_RightSource= 153,

            BusW_LeftName =   154,
            BusW_LeftMode =   155,
            BusW_WidthMode =  156,
            BusW_LeftSource = 157,
            BusW_RightName =  158,
            BusW_RightMode =  159,
            BusW_RightSource= 160,

            BusX_LeftName =   161,
            BusX_LeftMode =   162,
            BusX_WidthMode =  163,
            BusX_LeftSource = 164,
            BusX_RightName =  165,
            BusX_RightMode =  166,
            BusX_RightSource= 167,

            BusY_LeftName =   168,
            BusY_LeftMode =   169,
            BusY_WidthMode =  170,
            BusY_LeftSource = 171,
            BusY_RightName =  172,
            BusY_RightMode =  173,
            BusY_RightSource= 174,

            BusZ_LeftName =   175,
            BusZ_LeftMode =   176,
            BusZ_WidthMode =  177,
            BusZ_LeftSource = 178,
            BusZ_RightName =  179,
            BusZ_RightMode =  180,
            BusZ_RightSource= 181,

            BusAA_LeftName =  182,
            BusAA_LeftMode =  183,
            BusAA_WidthMode = 184,
            BusAA_LeftSource =185,
            BusAA_RightName = 186,
            BusAA_RightMode = 187,
            BusAA_RightSource=188,

            BusAB_LeftName =  189,
            BusAB_LeftMode =  190,
            BusAB_WidthMode = 191,
            BusAB_LeftSource =192,
            BusAB_RightName = 193,
            BusAB_RightMode = 194,
            BusAB_RightSource=195,
        }

        //---------------------------------------------------
        public BusesCtrlObj(DeviceManager dm)
            : base(dm)
        {
            // Sets m_DeviceManager through the property. The base constructor also receives dm,
            // but MyDeviceManager reads only this field.
            MyDeviceManager = dm;

            // Length of a two-dimensional array counts every element, here 196 rows times 2
            // columns = 392, so halving it gives the row count of 196.
            int MaxBusLinkGroups = SvDataTable.Length / 2;

            try
            {
                // i is never changed, so i * MaxBusLinkGroups is always 0 and every SvMap key
                // equals the row's column 0 value. For example, the row for BusB_WidthMode is
                // stored under 9.
                int i = 0;
                for (int sv = 0; sv < MaxBusLinkGroups; sv++)
                {

                    // Column 1 picks the class. Each case builds a new state variable with a fixed
                    // initial value, adds it under the row's ID and sets its Parent to this
                    // object. A type value that matches no case leaves that row without an entry.
                    switch (SvDataTable[sv, 1])
                    {
                        case (ushort)BusStateVarsTypes.BusSvByte:
                            StateVarsByte stvarbyte = new StateVarsByte((byte)0, false, false);
                            ushort svindex = (ushort)(SvDataTable[sv, 0] + (ushort)(i * MaxBusLinkGroups));
                            // Dictionary.Add throws if the key is already present. That throw
                            // leaves the loop for the catch below, so the remaining rows get no
                            // state variable.
                            SvMap.Add((BusesSvIds)svindex, stvarbyte);
                            stvarbyte.Parent = this;
                            break;

                        case (ushort)BusStateVarsTypes.BusSvFreq:
                            StateVarsFreq stvarfreq = new StateVarsFreq(0, false, false);
                            ushort freqindex = (ushort)(SvDataTable[sv, 0] + (ushort)(i * MaxBusLinkGroups));
                            SvMap.Add((BusesSvIds)freqindex, stvarfreq);
                            stvarfreq.Parent = this;
                            break;

                        case (ushort)BusStateVarsTypes.BusSvGain:
                            StateVarsGain stvargain = new StateVarsGain(55, false, false);
                            ushort svgainindex = (ushort)(SvDataTable[sv, 0] + (ushort)(i * MaxBusLinkGroups));
                            SvMap.Add((BusesSvIds)svgainindex, stvargain);
                            stvargain.Parent = this;
                            break;

                        case (ushort)BusStateVarsTypes.BusSvQ:
                            StateVarsQ stvarqq = new StateVarsQ(1, false, false);
                            ushort svqindex = (ushort)(SvDataTable[sv, 0] + (ushort)(i * MaxBusLinkGroups));
                            SvMap.Add((BusesSvIds)svqindex, stvarqq);
                            stvarqq.Parent = this;
                            break;

                        case (ushort)BusStateVarsTypes.BusSvSwitch:
                            // Switch rows start with Data 1 until a setter or a COMMIT message
                            // changes them.
                            StateVarsSwitch stvarswitch = new StateVarsSwitch((byte)1, false, false);
                            ushort svswindex = (ushort)(SvDataTable[sv, 0] + (ushort)(i * MaxBusLinkGroups));
                            SvMap.Add((BusesSvIds)svswindex, stvarswitch);
                            stvarswitch.Parent = this;
                            break;

                        case (ushort)BusStateVarsTypes.BusSvString:
                            // Every name row, left or right, on any bus, starts with this same
                            // text.
                            StateVarsString stvarstring = new StateVarsString("Test Name LEFT A", false, false);
                            ushort svstringindex = (ushort)(SvDataTable[sv, 0] + (ushort)(i * MaxBusLinkGroups));
                            SvMap.Add((BusesSvIds)svstringindex, stvarstring);
                            stvarstring.Parent = this;
                            break;

                        case (ushort)BusStateVarsTypes.BusSvTime:
                            StateVarsTime stvartime = new StateVarsTime(0, false, false);
                            ushort svtimeindex = (ushort)(SvDataTable[sv, 0] + (ushort)(i * MaxBusLinkGroups));
                            SvMap.Add((BusesSvIds)svtimeindex, stvartime);
                            stvartime.Parent = this;
                            break;

                        case (ushort)BusStateVarsTypes.BusSvDegrees:
                            StateVarsDegree stvardegrees = new StateVarsDegree(0, false, false);
                            ushort svdegreeindex = (ushort)(SvDataTable[sv, 0] + (ushort)(i * MaxBusLinkGroups));
                            SvMap.Add((BusesSvIds)svdegreeindex, stvardegrees);
                            stvardegrees.Parent = this;
                            break;

                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged, under the ProcessName category, and is not
                // rethrown. Construction therefore finishes with whatever SvMap holds at that
                // point.
                Logger.Write(string.Format("Exception {0}", ex), ClassSettings.Default.ProcessName);
            }

        }

        /// <summary>
        /// Here busindex counts one per bus, starting at 1, so the base ID is (busindex - 1) * 7.
        /// SetBusStereoMode, SetBusName, SetBusControlMode and SetBusPostPreMode instead count two
        /// busindex values per bus. Example: busindex 2 with isleft true gives mode 8, width 9 and
        /// source 10, all on bus B.
        /// </summary>
        public void SetBusParameters(int busindex, bool isleft, int controlmode, bool stereovalue, int postpremode)
        {
            StateVars svbusmode, svbusstereo, svbussource;

            // A negative controlmode skips only the mode update; the width and source are written
            // on every call.
            if (controlmode >= 0)
            {
                // Offset 1 is LeftMode and offset 5 is RightMode within the bus's seven IDs.
                if (isleft)
                    SvMap.TryGetValue((BusesSvIds)(1 + (ushort)((busindex - 1) * 7)), out svbusmode);
                else
                    SvMap.TryGetValue((BusesSvIds)(5 + (ushort)((busindex - 1) * 7)), out svbusmode);

                // If the ID is not in SvMap, TryGetValue leaves null, the cast passes null
                // through, and setting Data throws NullReferenceException. Nothing here catches
                // it, so it reaches the caller. For example, busindex 29 gives 1 + 28 * 7 = 197,
                // which is past the last ID, 195.
                StateVarsSwitch svbusmodesw = (StateVarsSwitch)svbusmode;
                svbusmodesw.Data = (byte)controlmode;
                // Each variable is notified right after its own Data is written, so a listener on
                // the mode sees the new mode before the width and source change.
                svbusmode.NotifySubscriber();
            }

            // Offset 2 is the bus's WidthMode. There is one per bus, not one per side, so isleft
            // does not affect it.
            SvMap.TryGetValue((BusesSvIds)(2 + (ushort)((busindex - 1) * 7)), out svbusstereo);
            StateVarsSwitch svbusstereosw = (StateVarsSwitch)svbusstereo;

            // The bool is stored as switch Data 1 for true and 0 for false.
            if (stereovalue)
                svbusstereosw.Data = (byte)1;
            else
                svbusstereosw.Data = (byte)0;

            svbusstereo.NotifySubscriber();

            // Offset 3 is LeftSource and offset 6 is RightSource.
            if (isleft)
                SvMap.TryGetValue((BusesSvIds)(3 + (ushort)((busindex - 1) * 7)), out svbussource);
            else
                SvMap.TryGetValue((BusesSvIds)(6 + (ushort)((busindex - 1) * 7)), out svbussource);

            // postpremode has no negative check here, unlike in SetBusPostPreMode, and is written
            // straight into the switch's byte Data.
            StateVarsSwitch svbussourcesw = (StateVarsSwitch)svbussource;
            svbussourcesw.Data = (byte)postpremode;
            svbussource.NotifySubscriber();
        }

        /// <summary>
        /// Returns true if the passed value is an odd number.
        /// </summary>
        /// <param name="value">This is the # we're testing for odd.</param>
        /// <returns></returns>
        public static bool IsOdd(int value)
        {
            // The remainder keeps the sign of a negative input, so -3 % 2 is -1. That is still
            // nonzero, so negative odd numbers also return true.
            return (value % 2 != 0);
        }


        /// <summary>
        /// busindex counts two per bus: busValue = (busindex - 1) / 2, so busindex 1 and 2 select
        /// bus A, and 3 and 4 select bus B. Example: busindex 4 gives 3 / 2 = 1 and the WidthMode
        /// ID 2 + 1 * 7 = 9. Integer division truncates toward zero, so busindex 0 also lands on
        /// bus A, because (0 - 1) / 2 is 0.
        /// </summary>
        public void SetBusStereoMode(int busindex, bool stereovalue)
        {
            StateVars svbusstereo;
            int busValue = (busindex - 1) / 2;

            //Stereo control is in the outter buses
            SvMap.TryGetValue((BusesSvIds)(2 + (ushort)(((busValue ) * 7))), out svbusstereo);

            // A busindex above 56 gives busValue 28 or more, an ID past 195, so this cast yields
            // null and the Data write throws NullReferenceException to the caller.
            StateVarsSwitch svbusstereosw = (StateVarsSwitch)svbusstereo;

            if (stereovalue)
                svbusstereosw.Data = (byte)1;
            else
                svbusstereosw.Data = (byte)0;

            svbusstereo.NotifySubscriber();
        }


        /// <summary>
        /// Uses the same two-per-bus mapping as SetBusStereoMode and picks offset 0 (LeftName) or
        /// offset 4 (RightName). Example: busindex 5 with isleft false gives busValue 2 and ID 4 +
        /// 14 = 18, which is BusC_RightName.
        /// </summary>
        public void SetBusName(int busindex, bool isleft,  string busname)
        {
            StateVars svbusNames;
            int busValue = (busindex - 1) / 2;

            if (isleft)
                SvMap.TryGetValue((BusesSvIds)(0 + (ushort)((busValue) * 7)), out svbusNames);
            else
                SvMap.TryGetValue((BusesSvIds)(4 + (ushort)((busValue) * 7)), out svbusNames);

            StateVarsString svbusnamemode = (StateVarsString)svbusNames;
            // The string is stored as given, with no null or length check here, and subscribers
            // are notified afterwards.
            svbusnamemode.Data = busname;
            svbusNames.NotifySubscriber();
        }


        /// <summary>
        /// A negative controlmode returns before any lookup, so nothing changes and no subscriber
        /// is notified. Otherwise offset 1 or 5 is used with the two-per-bus mapping. Example:
        /// busindex 6 with isleft true gives (6 - 1) / 2 = 2 and ID 1 + 14 = 15, which is
        /// BusC_LeftMode.
        /// </summary>
        public void SetBusControlMode(int busindex, bool isleft, int controlmode)
        {
            if (controlmode < 0)
                return;

            StateVars svbusmode;
            int busValue = (busindex - 1) / 2;

            if (isleft)
                SvMap.TryGetValue((BusesSvIds)(1 + (ushort)((busValue) * 7)), out svbusmode);
            else
                SvMap.TryGetValue((BusesSvIds)(5 + (ushort)((busValue) * 7)), out svbusmode);

            StateVarsSwitch svbusmodesw = (StateVarsSwitch)svbusmode;
            svbusmodesw.Data = (byte)controlmode;
            svbusmode.NotifySubscriber();
        }


        /// <summary>
        /// Follows the same pattern as SetBusControlMode, with offsets 3 (LeftSource) and 6
        /// (RightSource), and a negative postpremode returns without any change. Example: busindex
        /// 1 with isleft false gives busValue 0 and ID 6, which is BusA_RightSource.
        /// </summary>
        public void SetBusPostPreMode(int busindex, bool isleft, int postpremode)
        {
            if (postpremode < 0)
                return;
            StateVars svbuspostmode;
            int busValue = (busindex - 1) / 2;

            if (isleft)
                SvMap.TryGetValue((BusesSvIds)(3 + (ushort)((busValue) * 7)), out svbuspostmode);
            else
                SvMap.TryGetValue((BusesSvIds)(6 + (ushort)((busValue) * 7)), out svbuspostmode);

            StateVarsSwitch svbuspostmodesw = (StateVarsSwitch)svbuspostmode;
            svbuspostmodesw.Data = (byte)postpremode;
            svbuspostmode.NotifySubscriber();
        }

        /// <summary>
        /// CreateAssignmentSetForBusesSetup casts this value to SurfaceDevice, so that call throws
        /// InvalidCastException unless the constructor's manager is one.
        /// </summary>
        public DeviceManager MyDeviceManager
        {
            get
            {
                return m_DeviceManager;
            }
            set
            {
                m_DeviceManager = value;
            }
        }


        /// <summary>
        /// Builds a new AssignmentSet named objname and, for each of BaseObject.MaxOutputChannels /
        /// 2 buses, adds seven assignments. Each assignment pairs one audio rack parameter number
        /// with one of this bus's SV IDs. It then activates the set and returns it. Every
        /// assignment uses DATA_SV_RETURN_COMMIT_MY_RACK and ALL_EVENTS.
        /// </summary>
        public AssignmentSet CreateAssignmentSetForBusesSetup(String objname)
        {
            AssChannelIpBuses = new AssignmentSet(objname, (SurfaceDevice)MyDeviceManager);


            // Loop pass i serves the bus whose IDs start at i * 7. The SV IDs therefore stay
            // inside SvMap only while the number of passes is at most 28.
            for (ushort i = 0; i < (ushort)(BaseObject.MaxOutputChannels / 2); i++)
            {
                // Rack numbers step by two per pass for the left and right pairs and by one for
                // the width. Example for i = 1: rack 207 maps to ID 8 (LeftMode), 208 to 12
                // (RightMode), 135 to 7 (LeftName), 136 to 11 (RightName), 275 to 9 (WidthMode),
                // 308 to 10 (LeftSource) and 309 to 13 (RightSource).
                AssChannelIpBuses.AddAssignment(Name, Globals.STR_AudioRackName, (ushort)(205 + (ushort)(i * 2)), (ushort)(1 + (ushort)(i * 7)), (ushort)(1 + (ushort)(i * 7)), Message.eConnectionControlCodes.DATA_SV_RETURN_COMMIT_MY_RACK, Galritra.Messages.Message.eEventMode.ALL_EVENTS);
                AssChannelIpBuses.AddAssignment(Name, Globals.STR_AudioRackName, (ushort)(206 + (ushort)(i * 2)), (ushort)(5 + (ushort)(i * 7)), (ushort)(5 + (ushort)(i * 7)), Message.eConnectionControlCodes.DATA_SV_RETURN_COMMIT_MY_RACK, Galritra.Messages.Message.eEventMode.ALL_EVENTS);
                AssChannelIpBuses.AddAssignment(Name, Globals.STR_AudioRackName, (ushort)(133 + (ushort)(i * 2)), (ushort)(0 + (ushort)(i * 7)), (ushort)(0 + (ushort)(i * 7)), Message.eConnectionControlCodes.DATA_SV_RETURN_COMMIT_MY_RACK, Galritra.Messages.Message.eEventMode.ALL_EVENTS);
                AssChannelIpBuses.AddAssignment(Name, Globals.STR_AudioRackName, (ushort)(134 + (ushort)(i * 2)), (ushort)(4 + (ushort)(i * 7)), (ushort)(4 + (ushort)(i * 7)), Message.eConnectionControlCodes.DATA_SV_RETURN_COMMIT_MY_RACK, Galritra.Messages.Message.eEventMode.ALL_EVENTS);
                AssChannelIpBuses.AddAssignment(Name, Globals.STR_AudioRackName, (ushort)(274 + i), (ushort)(2 + (ushort)(i * 7)), (ushort)(2 + (ushort)(i * 7)), Message.eConnectionControlCodes.DATA_SV_RETURN_COMMIT_MY_RACK, Galritra.Messages.Message.eEventMode.ALL_EVENTS);
                AssChannelIpBuses.AddAssignment(Name, Globals.STR_AudioRackName, (ushort)(306 + (ushort)(i * 2)), (ushort)(3 + (ushort)(i * 7)), (ushort)(3 + (ushort)(i * 7)), Message.eConnectionControlCodes.DATA_SV_RETURN_COMMIT_MY_RACK, Galritra.Messages.Message.eEventMode.ALL_EVENTS);
                AssChannelIpBuses.AddAssignment(Name, Globals.STR_AudioRackName, (ushort)(307 + (ushort)(i * 2)), (ushort)(6 + (ushort)(i * 7)), (ushort)(6 + (ushort)(i * 7)), Message.eConnectionControlCodes.DATA_SV_RETURN_COMMIT_MY_RACK, Galritra.Messages.Message.eEventMode.ALL_EVENTS);
            }

            // Activation happens after all assignments are added. The returned set is the same
            // object kept in AssChannelIpBuses.
            AssChannelIpBuses.ActivateSet();
            return AssChannelIpBuses;
        }


        /// <summary>
        /// Only COMMIT messages are handled here; every other type goes to the base class.
        /// SvParamID is used directly as the BusesSvIds key, and an ID not in SvMap gives a null
        /// target that is still passed to DecodeMessage.
        /// </summary>
        public override ushort EntryPointMessage(Message message)
        {
            try
            {
                if (message.MessageType == Message.eMsgType.COMMIT)
                {
                    BusesSvIds svIndex = (BusesSvIds)message.SvParamID;

                    // Set up generic SV decode object
                    StateVars myTargetSv;

                    // Get the specific SV in this object that is the target of this message
                    SvMap.TryGetValue(svIndex, out myTargetSv);

                    // Update the state variable from the message
                    DecodeMessage(message, myTargetSv);

                    object itemtoupdate;
                    // The value looked up from WindObjMap is not used after this, and nothing
                    // in the program adds entries to that map.
                    WindObjMap.TryGetValue(svIndex, out itemtoupdate);

                    int busType = ObjType;
                }
                else
                    base.EntryPointMessage(message);
            }
            catch (Exception ex)
            {
                // Any exception from the COMMIT path or from the base handler ends here. It is
                // logged with this object's Name and the exception text, and the method returns 0
                // either way.
                Logger.Write(string.Format("Can't find SV in this BusesSetup object {0}", Name), ClassSettings.Default.ProcessName);
                Logger.Write(string.Format(ex.ToString()), ClassSettings.Default.ProcessName);
            }
            return 0;
        }

        /// <summary>
        /// Casts the raw number to BusesSvIds and looks it up. TryGetValue sets returnValue to null
        /// when the number is not a key, so callers get null for any number outside 0 to 195.
        /// </summary>
        public override StateVars getSV(ushort SvNumber)
        {
            StateVars returnValue;

            // Get the specific SV in this object 
            SvMap.TryGetValue((BusesSvIds)SvNumber, out returnValue);

            return returnValue;
        }

    }
}
