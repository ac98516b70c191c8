/*
 * Exercises the client end to end against one RemoteRVService, shared by all tests and listening
 * on a loopback port that is picked once. Each test's constructor rewrites RVClientSetting.json
 * for that port, so a test that deletes or redirects the file leaves the next test unaffected.
 * Posted bodies are read back from the service by polling. Because they accumulate per route,
 * matches are made by substring.
 */
#region Using Directives

using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using Xunit;

using Common;
using RemoteRV_Client;
using RVService;

#endregion Using Directives

namespace RemoteRV_Client.Tests
{
    public class ClietnDLLTests
    {
        /// <summary>
        /// Initializers run in textual order, so the port is picked before the service starts
        /// listening on it.
        /// </summary>
        private static readonly int _iPort = FreePort();
        private static readonly RemoteRVService _service = new RemoteRVService(_iPort);
        private static readonly string _strSettingPath = Path.Combine(AppContext.BaseDirectory, "RVClientSetting.json");

        public ClietnDLLTests()
        {
            // xUnit builds a new instance for each test, so this runs before every test.
            WriteSetting(_iPort);
        }

        [Fact]
        public void UpdateUIRVData_SendsThePCBResult()
        {
            ClietnDLL objClient = new ClietnDLL();
            objClient.UpdateUIRVData("JOB-A", "V2", 2, new DateTime(2026, 12, 11, 8, 30, 5), 7, "BC-0001", 1, "Bridge",
                4, 120, 1, 2, 3, 118, 5, out _);
            objClient.UpdateUIRVData("JOB-B", "V1", 1, DateTime.Now, 8, "BC-0002", 0, "", 1, 1, 0, 0, 1, 1, 0, out _);

            // Matching starts at JobName to skip the ClientSetting block. The start time has no
            // offset because it was built without a DateTimeKind.
            AssertReceived("UpdateUIRVData", "\"JobName\":\"JOB-A\",\"JobVersion\":\"V2\",\"Lane\":2,\"PCBStartTime\":\"2026-12-11T08:30:05\","
                + "\"PCBID\":7,\"PCBBarcode\":\"BC-0001\",\"PCBStatus\":1,\"PCBDefect\":\"Bridge\",\"ArrayNo\":4,\"PadNo\":120,"
                + "\"NGArrayNo\":1,\"NGPadNo\":2,\"PassArrayNo\":3,\"PassPadNo\":118,\"NGBufferCount\":5}");
        }

        [Fact]
        public void UpdateUIStatus_SendsBothLanesThenLane1Alone()
        {
            ClietnDLL objClient = new ClietnDLL();

            // The test expects -1 from both overloads. The one-lane form reports lane 2 as -1, as
            // the second check shows.
            Assert.Equal(-1, objClient.UpdateUIStatus(3, 4, out _));
            Assert.Equal(-1, objClient.UpdateUIStatus(5, out _));
            AssertReceived("UpdateUIStatus", "\"LaneStatus\":{\"1\":3,\"2\":4}}");
            AssertReceived("UpdateUIStatus", "\"LaneStatus\":{\"1\":5,\"2\":-1}}");
        }

        [Fact]
        public void TestPort_ReturnsTheServiceReply()
        {
            Assert.Equal((int)ExceptionEnum.Success, new ClietnDLL().TestPort("SPI 01", out string strMsg));
            Assert.Contains("SPI 01", strMsg);
        }

        [Fact]
        public void GetClientInputStatus_ReadsTheOperatorInput()
        {
            // The first word sets Status and the rest sets the operator name.
            _service.Input("2 Kim Lee");

            Assert.Equal(2, new ClietnDLL().GetClientInputStatus(out string strOperatorName));
            Assert.Equal("Kim Lee", strOperatorName);
        }

        [Fact]
        public void Calls_ReturnError_WithoutSettingsOrService()
        {
            File.Delete(_strSettingPath);
            ClietnDLL objClient = new ClietnDLL();

            Assert.Equal((int)ExceptionEnum.Error, objClient.UpdateUIRVData("JOB-A", "V2", 1, DateTime.Now, 1, "BC", 1, "", 0, 0, 0, 0, 0, 0, 0, out string strMsg));
            Assert.Equal((int)ExceptionEnum.Error, objClient.UpdateUIStatus(1, 2, out strMsg));
            Assert.Equal((int)ExceptionEnum.Error, objClient.UpdateUIStatus(1, out strMsg));
            Assert.Equal((int)ExceptionEnum.Error, objClient.TestPort("SPI-01", out strMsg));
            Assert.Contains("RVClientSetting.json", strMsg);
            // Unlike the other calls, this one throws, and its message also names the settings
            // file.
            Assert.Contains("RVClientSetting.json", Assert.Throws<Exception>(() => objClient.GetClientInputStatus(out _)).Message);

            // The settings are valid, but nothing listens on the new port, so the connection
            // itself fails.
            WriteSetting(FreePort());
            Assert.Equal((int)ExceptionEnum.Error, objClient.TestPort("SPI-01", out strMsg));
        }

        private static void AssertReceived(string strRoute, string strExpected)
        {
            // Up to 50 tries 100 ms apart, about five seconds. The ?? covers a route that nothing
            // has posted to yet.
            for (int i = 0; i < 50 && !(_service.Received(strRoute) ?? "").Contains(strExpected); i++)
            {
                Thread.Sleep(100);
            }
            Assert.Contains(strExpected, _service.Received(strRoute));
        }

        private static int FreePort()
        {
            // Port 0 asks the OS for a free port, and stopping the listener releases it for the
            // service to take.
            TcpListener objListener = new TcpListener(IPAddress.Loopback, 0);
            objListener.Start();
            int iPort = ((IPEndPoint)objListener.LocalEndpoint).Port;
            objListener.Stop();
            return iPort;
        }

        private static void WriteSetting(int iPort)
        {
            File.WriteAllText(_strSettingPath, "{\"Service_IP\":\"127.0.0.1\",\"Service_Port\":" + iPort + "}");
        }
    }
}
