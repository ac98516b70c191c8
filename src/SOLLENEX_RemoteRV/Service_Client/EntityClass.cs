/*
 * Shapes the data sent to the service: connection settings read from JSON, one PCB inspection
 * result, and per-lane status values. Property names become the JSON keys, so renaming one changes
 * what the service receives.
 */
#region Using Directives

using System;
using System.Collections.Generic;

#endregion Using Directives

namespace EntityClass
{
    public class RVClientSetting
    {
        public string Service_IP { get; set; }
        public int Service_Port { get; set; }
    }

    public class UIDataDetail
    {
        public RVClientSetting ClientSetting { get; set; }
        public string JobName { get; set; }
        public string JobVersion { get; set; }
        public int Lane { get; set; }
        public DateTime PCBStartTime { get; set; }
        public int PCBID { get; set; }
        public string PCBBarcode { get; set; }
        public int PCBStatus { get; set; }
        public string PCBDefect { get; set; }
        public int ArrayNo { get; set; }
        public int PadNo { get; set; }
        public int NGArrayNo { get; set; }
        public int NGPadNo { get; set; }
        public int PassArrayNo { get; set; }
        public int PassPadNo { get; set; }
        public int NGBufferCount { get; set; }
    }

    public class UIStatusData
    {
        public RVClientSetting ClientSetting { get; set; }
        /// <summary>
        /// Keys are lane numbers, e.g. {1:3, 2:4} serializes as "LaneStatus":{"1":3,"2":4}. It
        /// starts empty so lanes can be added without a null check.
        /// </summary>
        public Dictionary<int, int> LaneStatus { get; set; } = new Dictionary<int, int>();
    }
}
