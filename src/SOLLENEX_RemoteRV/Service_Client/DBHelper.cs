/*
 * Talks to the service over HTTP. Settings come from RVClientSetting.json beside the executable.
 * The two update calls serialize their object to JSON and POST it to a route of the same name,
 * while TestPort and the input status use GET. Every request shares one HttpClient and blocks
 * until it completes, so all methods are synchronous. RcClientInputStatus loads the settings
 * itself, whereas the update calls take the address from the object's ClientSetting.
 */
#region Using Directives

using System;
using System.IO;
using System.Net.Http;
using System.Text;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using EntityClass;

#endregion Using Directives

namespace DBHelper
{
    public interface IDBHelper
    {
        RVClientSetting LoadRVClientSetting(out string strMsg);
        string SerializeObject2Json<T>(T obj);
        void HPUpdateUIRVData(UIDataDetail objUIDataDetail);
        void HPUpdateUIStaus(UIStatusData objUIStatusData);
        string HPTestPort(string strIP, int iPort, string strName);
        int RcClientInputStatus(out string strOperatorName);
    }

    public class DBHelper : IDBHelper
    {
        /// <summary>
        /// Static so that connections are reused across calls and instances.
        /// </summary>
        private static readonly HttpClient _httpClient = new HttpClient();

        public RVClientSetting LoadRVClientSetting(out string strMsg)
        {
            try
            {
                strMsg = string.Empty;
                // On a missing file or bad JSON this returns null and puts the message in strMsg,
                // which callers check.
                return JsonConvert.DeserializeObject<RVClientSetting>(
                    File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RVClientSetting.json")));
            }
            catch (Exception ex)
            {
                strMsg = ex.Message;
                return null;
            }
        }

        public string SerializeObject2Json<T>(T obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public void HPUpdateUIRVData(UIDataDetail objUIDataDetail)
        {
            // ClientSetting is serialized too, so the body carries the service address ahead of
            // JobName.
            Post(objUIDataDetail.ClientSetting, "UpdateUIRVData", SerializeObject2Json(objUIDataDetail));
        }

        public void HPUpdateUIStaus(UIStatusData objUIStatusData)
        {
            Post(objUIStatusData.ClientSetting, "UpdateUIStatus", SerializeObject2Json(objUIStatusData));
        }

        public string HPTestPort(string strIP, int iPort, string strName)
        {
            // Escaping keeps spaces intact, e.g. "SPI 01" goes out as SPI%2001.
            return Get(strIP, iPort, "TestPort?name=" + Uri.EscapeDataString(strName));
        }

        public int RcClientInputStatus(out string strOperatorName)
        {
            RVClientSetting objSetting = LoadRVClientSetting(out string strMsg);
            if (!string.IsNullOrEmpty(strMsg))
            {
                // A settings failure is thrown here, not returned through an out value.
                throw new Exception(strMsg);
            }
            JObject objStatus = JObject.Parse(Get(objSetting.Service_IP, objSetting.Service_Port, "ClientInputStatus"));
            strOperatorName = (string)objStatus["OperatorName"];
            // Expects a JSON object with an integer Status and a string OperatorName.
            return (int)objStatus["Status"];
        }

        private static string Url(string strIP, int iPort, string strRoute)
        {
            return "http://" + strIP + ":" + iPort + "/" + strRoute;
        }

        private static string Get(string strIP, int iPort, string strRoute)
        {
            // Blocks on the async call, and GetStringAsync throws on a non-success status.
            return _httpClient.GetStringAsync(Url(strIP, iPort, strRoute)).GetAwaiter().GetResult();
        }

        private static void Post(RVClientSetting objSetting, string strRoute, string strJson)
        {
            // A non-2xx reply becomes an exception here, so a rejected post is not silently
            // dropped.
            _httpClient.PostAsync(Url(objSetting.Service_IP, objSetting.Service_Port, strRoute),
                new StringContent(strJson, Encoding.UTF8, "application/json")).GetAwaiter().GetResult().EnsureSuccessStatusCode();
        }
    }
}
