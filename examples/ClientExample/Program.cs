// Plays the machine software: ClientExample <client name> <job name> <PCB barcode>

#region Using Directives

using System;
using System.Threading;

using RemoteRV_Client;

#endregion Using Directives

// Calls each client operation once, in order: TestPort with the client name, a status update, one
// PCB result for the given job and barcode, then, after a one-second pause, the operator input
// status.
ClietnDLL objClient = new ClietnDLL();
Console.WriteLine("TestPort: " + objClient.TestPort(args[0], out string strMsg) + " " + strMsg);
Console.WriteLine("UpdateUIStatus: " + objClient.UpdateUIStatus(1, 0, out strMsg) + " " + strMsg);
Console.WriteLine("UpdateUIRVData: " + objClient.UpdateUIRVData(args[1], "1.0", 1, DateTime.Now, 1, args[2], 1, "", 4, 120, 1, 2, 3, 118, 0, out strMsg) + " " + strMsg);

Thread.Sleep(1000);
Console.WriteLine("GetClientInputStatus: " + objClient.GetClientInputStatus(out string strOperatorName) + " " + strOperatorName);
