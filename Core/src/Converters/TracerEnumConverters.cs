/*
 * Maps byte status and error codes to localized display text. Each of the four converters
 * overrides FillModes from BaseByteToStringConverter and adds pairs to the inherited modes
 * collection. Each key is an enum member cast to byte, and each value is the string
 * LocString.KeyToString returns for a resource key. The text is looked up when FillModes runs, so
 * the stored strings reflect the localization in effect at that moment. A code with no pair added
 * here gets no text from these methods.
 */
using Localization;

namespace Core.Converters
{
    /// <summary>
    /// Gives one message for each of the four ways adding a client can fail, using the numbered tip
    /// keys in enum order.
    /// </summary>
    internal sealed class AddClientErrorConverter : BaseByteToStringConverter
    {
        public override void FillModes()
        {
            this.modes.Add((byte)AddClientErrorType.NoVacantIndex, LocString.KeyToString("addingclient_tip1"));
            this.modes.Add((byte)AddClientErrorType.MaximumClients, LocString.KeyToString("addingclient_tip2"));
            this.modes.Add((byte)AddClientErrorType.UnableToAssistClient, LocString.KeyToString("addingclient_tip3"));
            this.modes.Add((byte)AddClientErrorType.ConnectionFail, LocString.KeyToString("addingclient_tip4"));
        }
    }

    /// <summary>
    /// Covers the shared error codes returned in common status responses, with a separate entry for
    /// the no-error value.
    /// </summary>
    internal sealed class CommonErrorConverter : BaseByteToStringConverter
    {
        public override void FillModes()
        {
            // The key here is the literal 0 rather than an enum member, so a zero code shows the
            // "none" text whatever members CommonErrorCode defines.
            this.modes.Add(0, LocString.KeyToString("none"));
            this.modes.Add((byte)CommonStatusResponses.CommonErrorCode.InactiveMode, LocString.KeyToString("reader1timelimit"));
            this.modes.Add((byte)CommonStatusResponses.CommonErrorCode.NotRecivedModes, LocString.KeyToString("scratchpad55"));
            this.modes.Add((byte)CommonStatusResponses.CommonErrorCode.RTCModuleNotFounded, LocString.KeyToString("CommonError_RTCModuleNotFounded"));
            this.modes.Add((byte)CommonStatusResponses.CommonErrorCode.LoadSettingsError, LocString.KeyToString("CommonError_LoadSettingsError"));
            this.modes.Add((byte)CommonStatusResponses.CommonErrorCode.SaveSettingsError, LocString.KeyToString("CommonError_SaveSettingsError"));
            this.modes.Add((byte)CommonStatusResponses.CommonErrorCode.ResetAlarmUnactive, LocString.KeyToString("rst_fault_was_not_active"));
            this.modes.Add((byte)CommonStatusResponses.CommonErrorCode.BlackBoxInitError, LocString.KeyToString("menu_305"));
            this.modes.Add((byte)CommonStatusResponses.CommonErrorCode.BlackBoxNotStarted, LocString.KeyToString("menu_307"));
            this.modes.Add((byte)CommonStatusResponses.CommonErrorCode.InvalidCommand, LocString.KeyToString("CommonError_InvalidCommand"));
            this.modes.Add((byte)CommonStatusResponses.CommonErrorCode.InvalidParameter, LocString.KeyToString("CommonError_InvalidParameter"));
            this.modes.Add((byte)CommonStatusResponses.CommonErrorCode.DeviceBusy, LocString.KeyToString("CommonError_DeviceBusy"));
            this.modes.Add((byte)CommonStatusResponses.CommonErrorCode.AccessDenied, LocString.KeyToString("CommonError_AccessDenied"));
        }
    }

    /// <summary>
    /// Only two availability states get text; any other byte value has no entry from this
    /// converter.
    /// </summary>
    internal sealed class BlackBoxAvailabilityConverter : BaseByteToStringConverter
    {
        public override void FillModes()
        {
            this.modes.Add((byte)StatusResponses.BlackBoxAvailability.Ok, LocString.KeyToString("ok"));
            this.modes.Add((byte)StatusResponses.BlackBoxAvailability.Is_data_encrypted, LocString.KeyToString("Encrypted"));
        }
    }

    /// <summary>
    /// Maps the master/slave active mode: no mode, three connection failures, and the case where
    /// this device is the slave.
    /// </summary>
    internal sealed class MasterSlaverActiveModeConverter : BaseByteToStringConverter
    {
        public override void FillModes()
        {
            this.modes.Add((byte)MasterSlaverStatusResponses.MasterSlaverActiveMode.None, LocString.KeyToString("none"));
            this.modes.Add((byte)MasterSlaverStatusResponses.MasterSlaverActiveMode.TimeOutTryingToConnect, LocString.KeyToString("ms_error_code50"));
            this.modes.Add((byte)MasterSlaverStatusResponses.MasterSlaverActiveMode.NoResponseToConnectRequest, LocString.KeyToString("ms_error_code51"));
            this.modes.Add((byte)MasterSlaverStatusResponses.MasterSlaverActiveMode.ConnectedDifferentConfiguration, LocString.KeyToString("ms_error_code52"));
            this.modes.Add((byte)MasterSlaverStatusResponses.MasterSlaverActiveMode.YouAreSlave, LocString.KeyToString("you_are_slave"));
        }
    }
}
