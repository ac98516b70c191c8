// Stand-in for the RemoteRV service, which can't be had here.

#region Using Directives

using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

#endregion Using Directives

namespace RVService
{
    public class RemoteRVService
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly ConcurrentDictionary<string, string> _dicReceived = new ConcurrentDictionary<string, string>();
        private object _objInput = new { Status = 0, OperatorName = "" };

        public RemoteRVService(int iPort)
        {
            _listener.Prefixes.Add("http://127.0.0.1:" + iPort + "/");
            _listener.Start();
            Task.Run(Serve);
        }

        public string Received(string strRoute)
        {
            return _dicReceived.TryGetValue(strRoute, out string strJson) ? strJson : null;
        }

        public void Input(string strLine)
        {
            string[] arrParts = strLine.Trim().Split(' ', 2);
            if (int.TryParse(arrParts[0], out int iStatus))
            {
                _objInput = new { Status = iStatus, OperatorName = arrParts.Length > 1 ? arrParts[1].Trim() : "" };
            }
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext objContext = _listener.GetContext();
                HttpListenerRequest objRequest = objContext.Request;
                string strRoute = objRequest.Url.AbsolutePath.TrimStart('/');
                string strReply = "";
                switch (objRequest.HttpMethod + " " + strRoute)
                {
                    case "POST UpdateUIRVData":
                    case "POST UpdateUIStatus":
                        string strJson = new StreamReader(objRequest.InputStream).ReadToEnd();
                        Console.WriteLine(strRoute + ": " + strJson);
                        _dicReceived[strRoute] = Received(strRoute) + strJson;
                        break;
                    case "GET TestPort":
                        strReply = "Hello " + objRequest.QueryString["name"];
                        break;
                    case "GET ClientInputStatus":
                        strReply = JsonSerializer.Serialize(_objInput);
                        break;
                }
                objContext.Response.OutputStream.Write(Encoding.UTF8.GetBytes(strReply));
                objContext.Response.Close();
            }
        }

        private static void Main(string[] args)
        {
            RemoteRVService objService = new RemoteRVService(args.Length > 0 ? int.Parse(args[0]) : 8090);
            string strLine;
            while ((strLine = Console.ReadLine()) != null)
            {
                objService.Input(strLine);
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
