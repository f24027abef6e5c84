/*
 * Screens network requests against game state before handing them to NetProtoBase. Maintenance
 * status can drop a request, an active guide or a debug command diverts it to its own model, and
 * otherwise it goes to NetProtoBase; the coroutine form also blocks limited item uses and can open
 * a mask window first. GetProgress and GetErrCode pass straight through.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NetProtocol {
  /// <summary>
  /// Error codes of a request's answer (GetErrCode): RT_OK is the answer of a request that succeeded.
  /// </summary>
  public enum Err {
    RT_OK = 0,
  }

  /// <summary>
  /// Returns 0 whenever the request is dropped or diverted; only branches reaching NetProtoBase
  /// return its value.
  /// </summary>
  public static int AsyncRequest(NetParam param) {
    MaintainInfo maintain = MaintainModel.GetMaintain();
    // Request type 12 skips every check below, maintenance included.
    if (param.m_request_type == 12) {
      return NetProtoBase.AsyncRequest(param);
    }

    if ((int)MaintainStatus.CLOSE == maintain.m_status) {
      return 0;
    }
    else if ((int)MaintainStatus.TradeCloseExclude == maintain.m_status) {
      if (param.m_command == "update"
          || param.m_command == "getdata") {
        return NetProtoBase.AsyncRequest(param);
      }
      return 0;
    }

    if (GuideModel.IsGuideing()) {
      GuideModel.HandleRequest(param);
      return 0;
    }

    if (DebugCommand.IsDebugCommand(param.m_command)) {
      DebugCommandModel.HandleRequest(param);
      return 0;
    }

    return NetProtoBase.AsyncRequest(param);
  }

  public static IEnumerator SyncRequest(NetParam param) {
    MaintainInfo maintain = MaintainModel.GetMaintain();

    // Unlike AsyncRequest, both closed states stop every sync request, with no command exemptions.
    if (maintain.m_status == (int)MaintainStatus.CLOSE || maintain.m_status == (int)MaintainStatus.TradeCloseExclude) { yield break; }

    bool need_break = false;
    string notice_str = string.Empty;
    switch (param.m_command) {
      case "item_use":
        // The item id is read from "key0"; a limited item opens the Error window with the notice
        // text and nothing is sent.
        int item_id = (int)param.m_params["key0"];
        if (ItemModel.IsItemUseLimit(item_id, ref notice_str)) {
          need_break = true;
        }
        break;
      default:
        need_break = false;
        break;
    }

    if (need_break) {
      Hashtable h_params = new Hashtable();
      h_params.Add("content", notice_str);
      MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), h_params);
      yield break;
    }

    // Only requests the guide does not report as finished are diverted; finished ones carry on to
    // the server.
    if (GuideModel.IsGuideing() && !GuideModel.IsFinishRequest(param)) {
      GuideModel.HandleRequest(param);
      yield break;
    }

    if (DebugCommand.IsDebugCommand(param.m_command)) {
      DebugCommandModel.HandleRequest(param);
      yield break;
    }

    if (param.m_show_mask) {
      Hashtable h_params = new Hashtable();
      h_params.Add("status", (int)MaintainStatus.CLOSE);
      MsgManager.Broadcast(MsgHelper.Action("Mask", "action_open"), h_params);
    }

    // Runs the request on NetProtoBase's helper object and waits on it, so the caller's coroutine
    // resumes only when that one ends.
    yield return NetProtoBase.netProtocolHelper.StartCoroutine(NetProtoBase.SyncRequest(param, true));
  }

  public static float GetProgress(int seq_num) {
    return NetProtoBase.GetProgress(seq_num);
  }

  public static int GetErrCode(NetParam param, bool clear = true) {
    return NetProtoBase.GetErrCode(param, clear);
  }
}
