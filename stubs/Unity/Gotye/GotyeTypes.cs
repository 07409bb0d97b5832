// Stand-in for the gotye voice SDK's value types (chat targets, messages, status codes, modes).
namespace gotye
{
    public enum GotyeStatusCode
    {
        GotyeStatusCodeOK = 0,
        GotyeStatusCodeNotInit,
        GotyeStatusCodeNotLoginYet,
        GotyeStatusCodeAlreadyLogin,
        GotyeStatusCodeNotInRoom,
        GotyeStatusCodeInvalidArgument,
        GotyeStatusCodeRecorderBusy,
        GotyeStatusCodeNotRecording,
    }

    public enum GotyeChatTargetType
    {
        GotyeChatTargetTypeUser,
        GotyeChatTargetTypeRoom,
        GotyeChatTargetTypeGroup,
    }

    public enum GotyeMessageType
    {
        Text,
        Image,
        Audio,
    }

    public enum GotyeWhineMode
    {
        GotyeWhineModeDefault,
    }

    public enum GotyeGroupMsgConfig
    {
        GotyeGroupMsgConfigAccept,
        GotyeGroupMsgConfigNotAccept,
    }

    // Someone or somewhere a message goes to: a user (by name), a room or a group (by id).
    public class GotyeChatTarget
    {
        public long Id;
        public string Name = "";
        public GotyeChatTargetType Type;
    }

    public class GotyeUser : GotyeChatTarget
    {
        public GotyeUser(string name)
        {
            Name = name;
            Type = GotyeChatTargetType.GotyeChatTargetTypeUser;
        }
    }

    public class GotyeRoom : GotyeChatTarget
    {
        public GotyeRoom(long id)
        {
            Id = id;
            Name = id.ToString();
            Type = GotyeChatTargetType.GotyeChatTargetTypeRoom;
        }
    }

    public class GotyeGroup : GotyeChatTarget
    {
        public GotyeGroup(long id)
        {
            Id = id;
            Name = id.ToString();
            Type = GotyeChatTargetType.GotyeChatTargetTypeGroup;
        }
    }

    public class GotyeMessage
    {
        public long Id;
        public GotyeUser Sender;
        public GotyeChatTarget Receiver;
        public GotyeMessageType Type;
        // Audio: length of the recording in milliseconds.
        public int Duration;
    }
}
