/*
 * Pushes production-line data and lane status to a remote RV service through a DBHelper instance,
 * and exposes a port test and an operator-input query. Each update method loads the RV client
 * setting, fills a payload object held in a field, logs it as JSON, clears the field and sends the
 * payload on a background task. A non-empty message from loading the setting is thrown, caught,
 * logged, and returned to the caller as an error code and message. TestPort and
 * GetClientInputStatus call the helper directly and keep no state.
 */
#region Using Directives

using System;

using EntityClass;
using DBHelper;
using Common;

using Common.JNLog;

#endregion Using Directives

namespace RemoteRV_Client
{
    public class ClietnDLL
    {
        #region Private Variables

        /// <summary>
        /// One helper per instance is used for loading settings, JSON serialization and every
        /// remote call.
        /// </summary>
        private IDBHelper dbHelper = new DBHelper.DBHelper();


        /// <summary>
        /// Payload for UpdateUIRVData, recreated on demand because each send sets the field back to
        /// null.
        /// </summary>
        private UIDataDetail _uiDataDetail;
        /// <summary>
        /// Payload shared by both UpdateUIStatus overloads, handled the same way.
        /// </summary>
        private UIStatusData _uiStatusData;

        #endregion

        /// <summary>
        /// Returns the initial -1 unless an exception sets the error code, and strMsg holds the
        /// settings-load message or the exception text.
        /// </summary>
        public int UpdateUIRVData(string strJobName, string strJobVersion, int iLane, DateTime dtPCBStartTime, int iPCBID, string strPCBBarcode, int iPCBStatus, string strPCBDefect
            , int iArrayNo, int iPadNo, int iNGArrayNo, int iNGPadNo, int iPassArrayNo, int iPassPadNo, int iNGBufferCount, out string strMsg)
        {
            int iResult = -1;
            try
            {
                if(_uiDataDetail == null)
                {
                    _uiDataDetail = new UIDataDetail();
                }

                // The settings object is loaded and attached on every call, so each payload
                // carries the setting as it is at send time.
                if(_uiDataDetail.ClientSetting == null)
                {
                    _uiDataDetail.ClientSetting = new RVClientSetting();
                }
                _uiDataDetail.ClientSetting = dbHelper.LoadRVClientSetting(out strMsg);

                // LoadRVClientSetting signals failure through the message rather than by throwing,
                // so the message is turned into an exception to reach the shared catch block.
                if (!string.IsNullOrEmpty(strMsg))
                {
                    throw new Exception(strMsg);
                }

                if (_uiDataDetail != null)
                {
                    _uiDataDetail.JobName = strJobName;
                    _uiDataDetail.JobVersion = strJobVersion;
                    _uiDataDetail.Lane = iLane;
                    _uiDataDetail.PCBStartTime = dtPCBStartTime;
                    _uiDataDetail.PCBID = iPCBID;
                    _uiDataDetail.PCBBarcode = strPCBBarcode;
                    _uiDataDetail.PCBStatus = iPCBStatus;
                    _uiDataDetail.PCBDefect = strPCBDefect;
                    _uiDataDetail.ArrayNo = iArrayNo;
                    _uiDataDetail.PadNo = iPadNo;
                    _uiDataDetail.NGArrayNo = iNGArrayNo;
                    _uiDataDetail.NGPadNo = iNGPadNo;
                    _uiDataDetail.PassArrayNo = iPassArrayNo;
                    _uiDataDetail.PassPadNo = iPassPadNo;
                    _uiDataDetail.NGBufferCount = iNGBufferCount;

                    // The payload is serialized before it is handed off, so the log shows exactly
                    // what the background task sends.
                    Public.RCDLL_log.WriteInfo("HPUpdateUIRVData :" + dbHelper.SerializeObject2Json<UIDataDetail>(_uiDataDetail));
                    // The task works on this local reference and the field is cleared, so the next
                    // call builds a new object instead of changing the one still being sent.
                    UIDataDetail objUIDataDetail = _uiDataDetail;
                    _uiDataDetail = null;
                    // The caller does not wait for the send, and exceptions thrown inside the task
                    // never reach this method's catch block.
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                                {
                                    dbHelper.HPUpdateUIRVData(objUIDataDetail);
                                    // The lambda captures the PCB start time only for this
                                    // completion log line.
                                    Public.RCDLL_log.WriteInfo("Finish HPUpdateUIRVData :" + dtPCBStartTime.ToString(Public.RS_Format_DateTime));
                                });
                }
            }
            catch (Exception ex)
            {
                iResult = (int)ExceptionEnum.Error;
                Common.Public.RCDLL_log.WriteErr(ex);
                strMsg = ex.Message;
            }
            return iResult;
        }
        /// <summary>
        /// Sets statuses for both lanes, stored in LaneStatus under the integer values of the Top
        /// and Bottom lane enum members.
        /// </summary>
        public int UpdateUIStatus(int iLane1Status, int iLane2Status ,out string strMsg)
        {
            int iResult = -1;
            try
            {
                if (_uiStatusData == null)
                {
                    _uiStatusData = new UIStatusData();
                }

                if (_uiStatusData.ClientSetting == null)
                {
                    _uiStatusData.ClientSetting = new RVClientSetting();
                }
                _uiStatusData.ClientSetting = dbHelper.LoadRVClientSetting(out strMsg);

                if (!string.IsNullOrEmpty(strMsg))
                {
                    throw new Exception(strMsg);
                }

                if (_uiStatusData != null)
                {
                    // Both keys are added together, so the Top key stands for the pair: with Top
                    // missing both are added, and otherwise both are overwritten.
                    if (!_uiStatusData.LaneStatus.ContainsKey((int)EnumClass.Lane.Top))
                    {
                        _uiStatusData.LaneStatus.Add((int)EnumClass.Lane.Top, iLane1Status);
                        _uiStatusData.LaneStatus.Add((int)EnumClass.Lane.Bottom, iLane2Status);
                    }
                    else
                    {
                        _uiStatusData.LaneStatus[(int)EnumClass.Lane.Top] = iLane1Status;
                        _uiStatusData.LaneStatus[(int)EnumClass.Lane.Bottom] = iLane2Status;
                    }

                    Public.RCDLL_log.WriteInfo("HPUpdateUIStaus :" + dbHelper.SerializeObject2Json<UIStatusData>(_uiStatusData));
                    // As with the PCB data, the field is cleared so a later status call does not
                    // change the payload being sent.
                    UIStatusData objUIStatusData = _uiStatusData;
                    _uiStatusData = null;
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                            dbHelper.HPUpdateUIStaus(objUIStatusData);
                            Public.RCDLL_log.WriteInfo("Finish HPUpdateUIStaus :" + iLane1Status + "," + iLane2Status);
                    });
                }
            }
            catch (Exception ex)
            {
                iResult = (int)ExceptionEnum.Error;
                Common.Public.RCDLL_log.WriteErr(ex);
                strMsg = ex.Message;
            }
            return iResult;
        }       
        
        /// <summary>
        /// Single-lane form: Top gets the given status and Bottom is always -1.
        /// </summary>
        public int UpdateUIStatus(int iLane1Status, out string strMsg)
        {
            int iResult = -1;
            try
            {
                if (_uiStatusData == null)
                {
                    _uiStatusData = new UIStatusData();
                }

                if (_uiStatusData.ClientSetting == null)
                {
                    _uiStatusData.ClientSetting = new RVClientSetting();
                }
                _uiStatusData.ClientSetting = dbHelper.LoadRVClientSetting(out strMsg);

                if (!string.IsNullOrEmpty(strMsg))
                {
                    throw new Exception(strMsg);
                }

                if (_uiStatusData != null)
                {
                    if (!_uiStatusData.LaneStatus.ContainsKey((int)EnumClass.Lane.Top))
                    {
                        _uiStatusData.LaneStatus.Add((int)EnumClass.Lane.Top, iLane1Status);
                        // A new payload gets Bottom set to -1, for example Top 3 and Bottom -1.
                        _uiStatusData.LaneStatus.Add((int)EnumClass.Lane.Bottom, -1);
                    }
                    else
                    {
                        _uiStatusData.LaneStatus[(int)EnumClass.Lane.Top] = iLane1Status;
                        _uiStatusData.LaneStatus[(int)EnumClass.Lane.Bottom] = -1;
                    }

                    Public.RCDLL_log.WriteInfo("HPUpdateUIStaus :" + dbHelper.SerializeObject2Json<UIStatusData>(_uiStatusData));
                    UIStatusData objUIStatusData = _uiStatusData;
                    _uiStatusData = null;
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        dbHelper.HPUpdateUIStaus(objUIStatusData);
                        // The -1 here mirrors the Bottom value sent and is only logged.
                        Public.RCDLL_log.WriteInfo("Finish HPUpdateUIStaus :" + iLane1Status + "," + -1);
                    });
                }
            }
            catch (Exception ex)
            {
                iResult = (int)ExceptionEnum.Error;
                Common.Public.RCDLL_log.WriteErr(ex);
                strMsg = ex.Message;
            }
            return iResult;
        }

        /// <summary>
        /// Asks the helper to test the service address and port from the client setting, and the
        /// helper's reply string becomes strMsg.
        /// </summary>
        public int TestPort(string strName ,out string strMsg)
        {
            int iRes = -1;
            try
            {
                RVClientSetting objRVClientSetting = dbHelper.LoadRVClientSetting(out strMsg);
                if (!string.IsNullOrEmpty(strMsg))
                {
                    throw new Exception(strMsg);
                }
                // If the setting loads as null without a message, the method returns -1 and strMsg
                // keeps the value set by the load.
                if (objRVClientSetting != null)
                {
                    strMsg = dbHelper.HPTestPort(objRVClientSetting.Service_IP, objRVClientSetting.Service_Port ,strName);
                    iRes = (int)ExceptionEnum.Success;
                }
            }
            catch (Exception ex)
            {
                iRes = (int)ExceptionEnum.Error;
                Common.Public.RCDLL_log.WriteErr(ex);
                strMsg = ex.Message;
            }
            return iRes;
        }
        /// <summary>
        /// Returns the helper's input status code and operator name as given, and any exception is
        /// logged and rethrown to the caller instead of becoming an error code.
        /// </summary>
        public int GetClientInputStatus(out string strOperatorName)
        {
            int iRes;
            try
            {
                Public.RCDLL_log.WriteInfo("Call GetClientInputStatus :" + DateTime.Now.ToString(Public.RS_Format_DateTime));
                iRes = dbHelper.RcClientInputStatus(out strOperatorName);
            }
            catch (Exception ex)
            {
                Common.Public.RCDLL_log.WriteErr(ex);
                throw ex ;
            }
            return iRes;
        }

    }
}
