using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Network;
using Talvetix.IPS.Core.Network.Response;
using Newtonsoft.Json;
using Plugin.BLE.Abstractions;
using Talvetix.IPS.Core.Utilities;
using ExpressMapper.Extensions;
using Talvetix.IPS.Core.Contracts.Factories;
using Talvetix.IPS.Core.Contracts.Network;

namespace Talvetix.IPS.Core.Services
{
    /// <summary>
    /// Overall facade to BLE interactions, commands, etc.
    /// </summary>
    public class BLEIntegrationService : IBLEIntegrationService
    {
        // Number of milliseconds to wait between tests
        int testDelay = 2000;
        /// <summary>
        /// Created by the injected factory; RunTest opens one session from it and disposes that
        /// session when the tests finish.
        /// </summary>
        IBLESessionFactory _sessionFactory;
        /// <summary>
        /// Rolling history of counters, oldest first; the Stats setter trims it to the five most
        /// recent entries.
        /// </summary>
        List<BLECounter> _counters;
        public BLEIntegrationService(IBLESessionFactory sessionFactory)
        {
            _sessionFactory = sessionFactory;
            _counters = new List<BLECounter>();
        }

        /// <summary>
        /// The getter reads the last entry, so reading Stats before anything has been assigned
        /// throws, because index Count - 1 is -1 on an empty list.
        /// </summary>
        public BLECounter Stats
        {
            get
            {
                return _counters[_counters.Count - 1];
            }
            set
            {
                // Appending and then trimming keeps at most five entries; a sixth assignment drops
                // the oldest, so AllStats then covers the last five values.
                _counters.Add(value);
                if (_counters.Count > 5)
                {
                    _counters.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so callers see later additions and removals
        /// made through Stats.
        /// </summary>
        public List<BLECounter> AllStats { get { return _counters; } }

        /// <summary>
        /// radioId is not used here; the session comes from the factory alone.
        /// </summary>
        public async Task<bool> RunTest(string radioId, System.Threading.CancellationToken token)
        {
            Trace.Message("+++ Running command tests.");
            // All three commands share this one session and it is disposed once they complete; if
            // any command throws, the remaining ones are skipped and the exception propagates.
            using (var session = await _sessionFactory.GetSession())
            {
                // The commands run in this fixed order, one after another, each followed by a two
                // second pause, so a full run takes at least six seconds beyond the BLE time.
                ReportOnTest("ClearLastAlarms", await TestClearLastAlarms(session, token));
                ReportOnTest("ClearBeaconData", await TestClearBeaconData(session, token));
                ReportOnTest("ResetRuntime", await TestResetBeaconRuntime(session, token));
            }
            // Always reports true; the outcome of each command is only written to the trace by
            // ReportOnTest.
            return true;
        }

        private void ReportOnTest(string description, bool result)
        {
            Trace.Message("******************** {0} / {1} **********************", description, result ? "success" : "failure");
        }

        /// <summary>
        /// Ask the beacon for the current active configuration.
        /// </summary>
        /// <returns></returns>
        async Task<bool> TestSaveBeaconConfiguration(IBLESession session, System.Threading.CancellationToken token)
        {
            // Result starts true and is combined with &&, so it is true when both reads succeed.
            bool result = true;
            // 1. Perform new configure command.
            Models.Domain.BeaconII beacon = null;
            Models.Domain.BeaconII beacon2 = null;

            // 2. Perform current configuration command.
            var response = await session.ReadConfigData(token);
            result = result && response.IsSuccess;
            Trace.Message("Read result 1: {0}", JsonConvert.SerializeObject(response));
            // Payload is mapped without checking IsSuccess, so a failed read with no payload would
            // throw here.
            beacon = response.Payload.Map<ConfigDataPayload, Models.Domain.BeaconII>();
            Trace.Message("Beacon 1: {0}", JsonConvert.SerializeObject(beacon));

            // 3. Configure Beacon by changing some of the settings.
            //    Let's change the HighTemperature threshold number.
            var changedBeacon = beacon.Map<Models.Domain.BeaconII, Models.Domain.BeaconII>();
            // Random values make each run write a different configuration, so the second read can
            // show whether the write actually took effect.
            changedBeacon.HighTemperatureThreshold = RandomGenerator.Range(1, 200);
            // Roughly even chance of enabling or disabling the threshold on each run.
            changedBeacon.HighTemperatureThresholdEnabled = RandomGenerator.Range(1, 100) > 50;
            changedBeacon.ReadingsPerAverage = RandomGenerator.Range(1, 8);

            // 4. Need to first get the beacon, pass it into the SetConfigurationCommand ...
            //    and let it configure the Beacon with that pre-exising configuration, but 
            //    with the new input values. 

            //    This is because the Current Configuration command does not give us all the values.
            //    Some of the values have to be reset to defaults before being passed to the Beacon.
            var configPayload = changedBeacon.Map<Models.Domain.BeaconII, ConfigDataPayload>();
            Trace.Message("Request: {0}", JsonConvert.SerializeObject(configPayload));

            // The write response is ignored; only the two reads contribute to the result.
            await session.WriteConfigData(configPayload, token);

            // 5. Perform a "retrieve current configuration" command.
            var response2 = await session.ReadConfigData(token);
            result = result && response2.IsSuccess;
            Trace.Message("Read result 2: {0}", JsonConvert.SerializeObject(response2));

            // Logged so it can be compared by hand with the first read; the two beacons are not
            // compared in code.
            beacon2 = response2.Payload.Map<ConfigDataPayload, Models.Domain.BeaconII>();
            Trace.Message("Beacon 2: {0}", JsonConvert.SerializeObject(beacon2));

            // Pause before the next command so the beacon is not sent commands back to back.
            await Task.Delay(testDelay);

            return result;
        }

        /// <summary>
        /// Test the successful syncing of the Device clock
        /// </summary>
        /// <param name="session"></param>
        /// <returns></returns>
        async Task<bool> TestSyncDeviceClock(IBLESession session, System.Threading.CancellationToken token)
        {
            bool result = false;

            var response = await session.SyncDeviceClock(token);
            // Only the command's own IsSuccess decides the result; the response body is logged and
            // not checked.
            result = response.IsSuccess;
            Trace.Message("Result: {0}", JsonConvert.SerializeObject(response));

            await Task.Delay(testDelay);

            return result;
        }

        /// <summary>
        /// Test the successful clearing of the last alarms stored on the beacon.
        /// </summary>
        /// <param name="session"></param>
        /// <returns></returns>
        async Task<bool> TestClearLastAlarms(IBLESession session, System.Threading.CancellationToken token)
        {
            bool result = false;

            var response = await session.ClearLastAlarms(token);
            result = response.IsSuccess;
            Trace.Message("Read result 1: {0}", JsonConvert.SerializeObject(response));

            await Task.Delay(testDelay);

            return result;
        }

        /// <summary>
        /// Test the successful clearing of the beacon data.
        /// </summary>
        /// <param name="session"></param>
        /// <returns></returns>
        async Task<bool> TestClearBeaconData(IBLESession session, System.Threading.CancellationToken token)
        {
            bool result = false;
            var response = await session.ClearBeaconData(token);
            result = response.IsSuccess;
            Trace.Message("Read result 1: {0}", JsonConvert.SerializeObject(response));

            await Task.Delay(testDelay);

            return result;
        }

        /// <summary>
        /// Test resetting the beacon runtime.
        /// </summary>
        /// <param name="session"></param>
        /// <returns></returns>
        async Task<bool> TestResetBeaconRuntime(IBLESession session, System.Threading.CancellationToken token)
        {
            bool result = false;

            var response = await session.ResetBeaconRuntime(token);
            result = response.IsSuccess;
            Trace.Message("Result: {0}", JsonConvert.SerializeObject(response));

            await Task.Delay(testDelay);

            return result;
        }

        /// <summary>
        /// Test the successful read of the beacon configuration.
        /// </summary>
        /// <param name="session"></param>
        /// <returns></returns>
        async Task<bool> TestReadConfig(IBLESession session, System.Threading.CancellationToken token)
        {
            bool result = false;
            Models.Domain.BeaconII beacon = null;

            var response = await session.ReadConfigData(token);
            result = response.IsSuccess;
            Trace.Message("Beacon Config: {0}", JsonConvert.SerializeObject(response));
            beacon = response.Payload.Map<ConfigDataPayload, Models.Domain.BeaconII>();
            Trace.Message("Beacon: {0}", JsonConvert.SerializeObject(beacon));

            await Task.Delay(testDelay);

            return result;
        }

        /// <summary>
        /// Test the successful read of the battery status
        /// </summary>
        /// <param name="session"></param>
        /// <returns></returns>
        async Task<bool> TestReadBatteryStatus(IBLESession session, System.Threading.CancellationToken token)
        {
            bool result = false;

            var response = await session.ReadBatteryStatus(token);
            result = response.IsSuccess;
            Trace.Message("Battery Status: {0}", JsonConvert.SerializeObject(response));

            await Task.Delay(testDelay);

            return result;
        }

        /// <summary>
        /// Test the successful read of the beacon data
        /// </summary>
        /// <param name="session"></param>
        /// <returns></returns>
        async Task<bool> TestReadBeaconData(IBLESession session, System.Threading.CancellationToken token)
        {
            bool result = false;

            var response = await session.ReadBeaconData(token);
            result = response.IsSuccess;
            Trace.Message("Beacon Data: {0}", JsonConvert.SerializeObject(response));

            await Task.Delay(testDelay);

            return result;
        }

        /// <summary>
        /// Test the successful read of the clock data
        /// </summary>
        /// <param name="session"></param>
        /// <returns></returns>
        async Task<bool> TestReadClockData(IBLESession session, System.Threading.CancellationToken token)
        {
            bool result = false;

            var response = await session.ReadClockData(token);
            result = response.IsSuccess;
            Trace.Message("Clock Data: {0}", JsonConvert.SerializeObject(response));

            await Task.Delay(testDelay);

            return result;
        }

        /// <summary>
        /// Test the successful read of the last data
        /// </summary>
        /// <param name="session"></param>
        /// <returns></returns>
        async Task<bool> TestReadLastData(IBLESession session, System.Threading.CancellationToken token)
        {
            bool result = false;

            var response = await session.ReadLastData(token);
            result = response.IsSuccess;
            Trace.Message("Last Data: {0}", JsonConvert.SerializeObject(response));

            await Task.Delay(testDelay);

            return result;
        }

        /// <summary>
        /// Test the successful read of the Beacon snapshot data.
        /// </summary>
        /// <param name="session"></param>
        /// <returns></returns>
        async Task<bool> TestReadSnapshot(IBLESession session, System.Threading.CancellationToken token)
        {
            bool result = false;

            var response = await session.ReadSnapshot(token);
            result = response.IsSuccess;
            Trace.Message("Beacon Snapshot: {0}", JsonConvert.SerializeObject(response));

            await Task.Delay(testDelay);

            return result;        
        }
    }
}
