/*
 * Registered with the gotye API as the room listener, but every callback is empty. Entering or
 * leaving a room and room queries therefore get no visible reaction.
 */
using UnityEngine;
using System.Collections.Generic;
using gotye;


public class ListenerRoom : RoomListener
{
    public void onEnterRoom(GotyeStatusCode code, GotyeRoom room)
    {
    }
    public void onLeaveRoom(GotyeStatusCode code, GotyeRoom room) { }

    public void onGetRoomList(GotyeStatusCode code, int pageIndex, List<GotyeRoom> curPageRoomList, List<GotyeRoom> allRoomList)
    {

    }
    public void onGetRoomMemberList(GotyeStatusCode code, GotyeRoom room, int pageIndex, List<GotyeUser> currentPageMembers, List<GotyeUser> totalMembers)
    {
    }
    public void onGetLocalRoomList(List<GotyeRoom> curPageRoomList)
    {
    }
    public void onGetRoomDetail(GotyeStatusCode code, GotyeRoom room)
    {
    }
    public void onGetRoomStatus(GotyeRoom room, bool In)
    {
    }
    public void onGetRoomRealtimeStatus(GotyeRoom room, bool support)
    {
    }  
}
