using System.Text.Json;
using System.Text.Json.Serialization;

namespace Galritra.Messages
{
    /// <summary>
    /// A message between objects, addressed by server, object handle and state variable. A message
    /// whose DestServerID is left unset goes to the audio server, BASE_SERVER_ID.
    /// </summary>
    [JsonPolymorphic(TypeDiscriminatorPropertyName = "Kind")]
    [JsonDerivedType(typeof(Message), nameof(Message))]
    [JsonDerivedType(typeof(DataMsg), nameof(DataMsg))]
    [JsonDerivedType(typeof(AudioSubscriptionMsg), nameof(AudioSubscriptionMsg))]
    [JsonDerivedType(typeof(AudioUnSubscribeMsg), nameof(AudioUnSubscribeMsg))]
    [JsonDerivedType(typeof(SurfaceSubscriptionMsg), nameof(SurfaceSubscriptionMsg))]
    [JsonDerivedType(typeof(SurfaceUnSubscribeMsg), nameof(SurfaceUnSubscribeMsg))]
    [JsonDerivedType(typeof(BulkAudioSubscriptionMsg), nameof(BulkAudioSubscriptionMsg))]
    [JsonDerivedType(typeof(ObjectDirectoryMsg), nameof(ObjectDirectoryMsg))]
    public class Message
    {
        public enum eMsgType
        {
            /// <summary>A state variable changed; the DataMsg carries its new value.</summary>
            StateVariableUpdate = 1,
            /// <summary>The current value, sent once when a subscription is made.</summary>
            StateVariableDump,
            StateVariableSubscribe,
            StateVariableUnSubscribe,
            AudioSubscribe,
            AudioUnSubscribe,
            BulkAudioSubscribe,
            SubscribeEvent,
            MsgSwitchSubscription,
            MsgEvSubscription,
            ReportEvent,
            ReportStatus,
            ObjectDirectory,
            // Each object family names the two value messages its own way: the changed value
            // and the value sent on subscription.
            COMMIT = StateVariableUpdate,
            SMT_SHORT_VALUE = StateVariableUpdate,
            ControlMsg = StateVariableUpdate,
            ConfigMsg = StateVariableUpdate,
            DATA = StateVariableDump,
            SMT_DATA = StateVariableDump,
            DataMsg = StateVariableDump,
            AutoBroadcastCommandMsg = StateVariableDump,
        }

        public enum eServerIDs
        {
            /// <summary>The audio engine.</summary>
            BASE_SERVER_ID = 0,
            /// <summary>This program.</summary>
            ServerBridge = 1,
        }

        public enum eConnectionControlCodes
        {
            Connect,
            NoMetering,
            DATA_SV_RETURN_COMMIT_MY_RACK,
            CONNECT_ROUTING_CHANGE,
        }

        public enum eEventMode
        {
            None,
            ValueChanged,
            ALL_EVENTS,
            IMMEDIATE,
        }

        public eMsgType MessageType { get; set; }
        public eServerIDs SourceServerID { get; set; }
        public eServerIDs DestServerID { get; set; } = eServerIDs.BASE_SERVER_ID;
        public ushort SrcHandle { get; set; }
        public ushort DestHandle { get; set; }
        public ushort SvParamID { get; set; }

        /// <summary>
        /// The message as it travels between this program and the audio engine: one line of JSON
        /// that names its class.
        /// </summary>
        public string ToWire()
        {
            return JsonSerializer.Serialize(this);
        }

        public static Message FromWire(string line)
        {
            return JsonSerializer.Deserialize<Message>(line);
        }
    }
}
