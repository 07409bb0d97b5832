/*
 * Turns gotye chat callbacks into the voice flow. A finished recording is sent or dropped
 * according to GotyeManager.IfSend, incoming audio from a player at the same table is downloaded,
 * and each downloaded message is played straight away, whatever its status code. Results reach the
 * player through GotyeManager.ShowTip. Most ChatListener callbacks are left empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using gotye;

public class ListenerChat : ChatListener
{
    // 调用+sendMessage+的回调
    public void onSendMessage(GotyeStatusCode code, GotyeMessage message)
    {
        // Only success shows a tip; a failed send gives no feedback.
        if (code == GotyeStatusCode.GotyeStatusCodeOK)
        {
            string text = "发送成功";
            GotyeManager.Instance.ShowTip(text);
        }
    }
            
    public void onReceiveMessage(GotyeMessage message)
    {
        // Text messages are ignored; only audio is acted on.
        if (message.Type == GotyeMessageType.Text)
        {

        }
        else if (message.Type == GotyeMessageType.Audio)
        {
            // Audio is downloaded only when a VoiceInstence exists with IsReceive set, and
            // RoomManager places the sender's name at the player's table. Otherwise the message is
            // never fetched or played.
            if (VoiceInstence.Instance != null && VoiceInstence.Instance.IsReceive)
            {
                if (RoomManager.Instance.IsOnSameTable(message.Sender.Name))
                {
                    GotyeManager.Instance.api.DownloadMediaInMessage(message);
                }
            }
        }
    }

    // 调用+downloadMediaInMessage+的回调
    public void onDownloadMediaInMessage(GotyeStatusCode code, GotyeMessage message)
    {
        //下载完播放
        GotyeManager.Instance.api.PlayMessage(message);
    }

    // 调用+report+的回调
    public void onReport(GotyeStatusCode code, GotyeMessage message)
    {
    
    }

    // 调用+startTalk+的回调
    public void onStartTalk(GotyeStatusCode code, GotyeChatTarget target, bool isRealTime)
    {
    }

    // 调用+stopTalk+的回调
    public void onStopTalk(GotyeStatusCode code, bool realtime, GotyeMessage message)
    {

        // A non-OK code means the recording failed, so nothing is sent whatever IfSend holds.
        if (code != GotyeStatusCode.GotyeStatusCodeOK)
        {
            // 录音结束，写入文件发生错误
            string tip = "录制失败";
            GotyeManager.Instance.ShowTip(tip);
            return;
        }
        // IfSend was set by GotyeManager.StopTalk just before stopping; false means the user
        // cancelled, so the message is dropped.
        if (GotyeManager.Instance.IfSend)
        {
            string tip = "录制完成,正在发送...";
            GotyeManager.Instance.ShowTip(tip);
            GotyeManager.Instance.api.SendMessage(message);
        }
        else
        {
            string tip = "已取消录制";
            GotyeManager.Instance.ShowTip(tip);
        }
    }

    // 调用+decodeMessage+的回调
    public void onDecodeMessage(GotyeStatusCode code, GotyeMessage message)
    {
    }

    public void onGetMessageList(GotyeStatusCode code, List<GotyeMessage> list)
    {
    }

    public void onRequestCS(GotyeStatusCode code, GotyeUser user)
    {
        
    }
    public void onSetGroupMsgConfig(GotyeStatusCode code, GotyeGroup group, GotyeGroupMsgConfig msgConfig)
    {
        
    }
    public void onGetGroupMsgConfig(GotyeStatusCode code, GotyeGroup group, GotyeGroupMsgConfig msgConfig)
    {
        
    }
    public void onGetOfflineMessageList(GotyeStatusCode code, List<GotyeMessage> msgList)
    {
        
    }
    public void onGetHistoryMessageList(GotyeStatusCode code, List<GotyeMessage> msgList)
    {
        
    }
    public void onStartAPNS(GotyeStatusCode code)
    {
        
    }
    public void onStopAPNS(GotyeStatusCode code)
    {
        
    }
    public void onUpdateUnreadMessageCount(GotyeStatusCode code)
    {
        
    }
    public void onGetLastMessage(GotyeChatTarget target, GotyeMessage message)
    {
        
    }
    public void onGetSessionList(List<GotyeChatTarget> list)
    {
        
    }
    public void onGetUnreadMessageCount(GotyeChatTarget target, int count)
    {
        
    }
    public void onGetTotalUnreadMessageCount(int count)
    {
        
    }
    public void onGetTotalUnreadMessageCountOfTypes(List<GotyeChatTargetType> types, int count)
    {
        
    }
    
}
