using System.Windows;
using System.Windows.Threading;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using GalritraDataLib;
using Galritra;
using Galritra.Messages;
using GalritraClassLib;
using Galritra.Objects;
using SharedResources;
using StateVariablesIds = Galritra.Objects.StateVariablesIds;
using System.Timers;
using LanlaRen.EventArg;

namespace LanlaRen
{
    public partial class SamSurfaceDm : SurfaceDevice
    {
        /// <summary>
        /// Delegate types for calling a VCA or a mute function; nothing in the class uses them yet.
        /// </summary>
        private delegate void VcaFunctionCaller();
        private delegate void MuteFunctionCaller();

    }
}
