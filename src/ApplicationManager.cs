/*
 * Process-wide singleton that routes Unity log messages into remote error reports and keeps a
 * persisted unique id. Init registers the log callback and loads the id from the AppData JSON
 * file. If that file cannot be read, it uses the value from PlatformUtility.GetMacAddress and
 * writes it back. Error and exception messages reach errorLog, which collapses repeats of the same
 * text and sends each new one through SendErrorLog as a fire-and-forget socket command.
 */
using System;
using MiniJson;
using UnityEngine;

public class ApplicationManager {
  private const string CONFIG_PATH = "AppData";

  private static ApplicationManager instance_;
  private string lastErrorString_;
  private int errorTime_;
  private const int LOG_TYPE_CLIENT_ERROR = 911;
  
  private string uniqueId_;

  public static ApplicationManager GetInstance()
  {
    if (instance_ == null) {
      instance_ = new ApplicationManager();
    }
    return instance_;
  }

  public void Init()
  {
    // Only one callback is registered: develop mode also shows an on-screen tip and a debug log
    // line, while both paths end in errorLog.
    if (SystemConstant.DEVELOP_MODE) {
      Application.RegisterLogCallback(DevelopLog);
    } else {
      Application.RegisterLogCallback(HandleLog);
    }

    JsonValue json = HTUtility.ReadJsonFromFile(CONFIG_PATH);
    // A missing or unreadable file means no id was saved yet, so one is created and saved at once;
    // later runs read it back.
    if (json == null) {
      uniqueId_ = PlatformUtility.GetMacAddress();
      Save();
    }
    else {
      uniqueId_ = json.Get("uniqueId").GetString();
    }
  }

  public string GetUniqueId()
  {
    return uniqueId_;
  }
  
  public void Save()
  {
    JsonValue json = new JsonValue();
    json.Add("uniqueId",uniqueId_);
    HTUtility.WriteJsonToFile(json,CONFIG_PATH);
  }
  
  public void DevelopLog(string logString, string stackTrace, LogType type)
  {
    if(type == LogType.Error || type == LogType.Exception)
    {
      string content = "LogString:" + logString;
      content += "\nStackTrace:" + stackTrace;
      if (UIManager.HasInstance()) {
        TestLightTipController.Create(content);
      }
      BJDebug.Log("[ApplicationManager] " + content);
      errorLog(logString, stackTrace, type);
    }
  }
  
  public void HandleLog(string logString, string stackTrace, LogType type)
  {
    errorLog(logString, stackTrace, type);
  }
  
  /// <summary>
  /// Suppresses floods of one message: repeats of the last error text only raise a counter. When a
  /// different error arrives after the previous one repeated more than 10 times, it first sends a
  /// summary prefixed with the count, e.g. "12_NullReference...", then sends the new error and
  /// resets the count to 1.
  /// </summary>
  private void errorLog(string logString, string stackTrace, LogType type)
  {
    if (type == LogType.Error || type == LogType.Exception)
    {
      JsonValue jsonData = JsonValue.Object();
      // Comparison is on logString only, so identical text with different stack traces still
      // counts as a repeat.
      if (lastErrorString_ == logString)
      {
        errorTime_ ++;
        return;
      }
      else
      {
        // Counts of 10 or fewer are dropped silently; those repeats are never reported.
        if (lastErrorString_ != null && errorTime_ > 10)
        {
          jsonData.Add("logString", errorTime_ + "_" + lastErrorString_);
          jsonData.Add("stackTrace", stackTrace);
          jsonData.Add("logType", (int)type);
          SendErrorLog(jsonData, LOG_TYPE_CLIENT_ERROR);
        }
        jsonData.Add("logString", logString);
        jsonData.Add("stackTrace", stackTrace);
        jsonData.Add("logType", (int)type);
        SendErrorLog(jsonData, LOG_TYPE_CLIENT_ERROR);
        // Also tracks the first error, since lastErrorString_ starts null and never matches a real
        // message until set here.
        lastErrorString_ = logString;
        errorTime_ = 1;
      }
    }
  }
  
  public void SendErrorLog(JsonValue jsonData, int logType)
  {
    // Sends to the host and port from GetSlbProp, not the default socket target, and attaches
    // login id, user id, last area id and store id as cusParam1 to cusParam4.
    SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_LOG, SendErrorLogSuccess);
    command.SetIsBlock(false);//这里不需要阻塞
    command.SetDoGlobalHandle(false);//无回应
    command.SetHost(GamePlatform.GetInstance().GetSlbProp().host);
    command.SetPort(GamePlatform.GetInstance().GetSlbProp().port);
    // The server's reply is ignored, because SendErrorLogSuccess has an empty body.
    command.UnAddGID();
    command.AddField("cusParam1", SessionManager.GetInstance().GetLoginId().ToString());
    command.AddField("cusParam2", PlayerInfo.GetInstance().GetUserId().ToString());
    command.AddField("cusParam3", SessionManager.GetInstance().GetLastAreaId().ToString());
    command.AddField("cusParam4", GamePlatform.GetInstance().GetStoreId());
    command.AddField("logType", logType);
    command.AddField("content", MiniJson.JsonUtility.ToStringForJS(jsonData));
    SocketManager.GetInstance().Send(command);
  }
  
  private void SendErrorLogSuccess(JsonValue jsonData)
  {
  }
}
