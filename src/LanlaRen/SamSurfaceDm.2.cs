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
        /// These delegate types are declared in this part of the partial class, and the code shown
        /// never uses them.
        /// </summary>
        private delegate void VcaFunctionCaller();
        private delegate void MuteFunctionCaller();

    }
}
