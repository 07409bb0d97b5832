// Stand-in for the gotye voice SDK's GotyeAPI (voice/chat service client). The service is not rebuilt:
// each API object is one client session; it keeps its logged-in user and the rooms it entered, queues the
// outcome of every call and delivers it to its listeners on MainLoop(), on the caller's thread, as the SDK
// does. A recorded talk (StartTalk..StopTalk) becomes an audio message; SendMessage delivers it to the
// other sessions of this process that are logged in and in the receiving room (or are the receiving user).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace gotye
{
    public class GotyeAPI
    {
        static GotyeAPI _instance;
        // Every session logged in through this process.
        static readonly List<GotyeAPI> _online = new List<GotyeAPI>();
        static readonly object _lock = new object();
        static long _nextMessageId;

        readonly List<GotyeListener> listeners = new List<GotyeListener>();
        readonly Queue<Action> pending = new Queue<Action>();
        readonly List<long> rooms = new List<long>();
        bool initialized;
        GotyeUser loginUser;
        // The talk being recorded, if any.
        GotyeChatTarget talkTarget;
        bool talkRealtime;
        float talkStart;
        int talkMaxMs;

        public static GotyeAPI GetInstance()
        {
            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = new GotyeAPI();
                }
                return _instance;
            }
        }

        // Stand-in: forgets every session, as a new process starts (for tests, which run in one process).
        public static void Reset()
        {
            lock (_lock)
            {
                _instance = null;
                _online.Clear();
            }
        }

        // Stand-in: a further session in the same process (a second user for a test); the game uses GetInstance().
        public GotyeAPI()
        {
        }

        public GotyeStatusCode Init(string appKey, string packageName)
        {
            Debug.Log("GotyeAPI.Init " + appKey + " " + packageName);
            initialized = true;
            return GotyeStatusCode.GotyeStatusCodeOK;
        }

        public GotyeStatusCode AddListener(GotyeListener listener)
        {
            lock (_lock)
            {
                if (!listeners.Contains(listener))
                {
                    listeners.Add(listener);
                }
            }
            return GotyeStatusCode.GotyeStatusCodeOK;
        }

        // user null means "this device's id"; the password is not checked.
        public GotyeStatusCode Login(string user, string pwd)
        {
            string name = string.IsNullOrEmpty(user) ? SystemInfo.deviceUniqueIdentifier : user;
            GotyeUser u = new GotyeUser(name);
            GotyeStatusCode code;
            lock (_lock)
            {
                if (!initialized)
                {
                    code = GotyeStatusCode.GotyeStatusCodeNotInit;
                }
                else if (loginUser != null)
                {
                    code = GotyeStatusCode.GotyeStatusCodeAlreadyLogin;
                    u = loginUser;
                }
                else
                {
                    loginUser = u;
                    _online.Add(this);
                    code = GotyeStatusCode.GotyeStatusCodeOK;
                }
            }
            Post<LoginListener>(l => l.onLogin(code, u));
            return code;
        }

        public GotyeStatusCode Logout()
        {
            GotyeStatusCode code;
            lock (_lock)
            {
                if (loginUser == null)
                {
                    code = GotyeStatusCode.GotyeStatusCodeNotLoginYet;
                }
                else
                {
                    _online.Remove(this);
                    loginUser = null;
                    rooms.Clear();
                    talkTarget = null;
                    code = GotyeStatusCode.GotyeStatusCodeOK;
                }
            }
            Post<LoginListener>(l => l.onLogout(code));
            return code;
        }

        // 1 when logged in, 0 otherwise.
        public int IsOnLine()
        {
            lock (_lock)
            {
                return loginUser != null ? 1 : 0;
            }
        }

        public GotyeStatusCode EnterRoom(GotyeRoom room)
        {
            GotyeStatusCode code;
            lock (_lock)
            {
                if (loginUser == null)
                {
                    code = GotyeStatusCode.GotyeStatusCodeNotLoginYet;
                }
                else if (room == null)
                {
                    code = GotyeStatusCode.GotyeStatusCodeInvalidArgument;
                }
                else
                {
                    if (!rooms.Contains(room.Id))
                    {
                        rooms.Add(room.Id);
                    }
                    code = GotyeStatusCode.GotyeStatusCodeOK;
                }
            }
            Post<RoomListener>(l => l.onEnterRoom(code, room));
            return code;
        }

        public GotyeStatusCode LeaveRoom(GotyeRoom room)
        {
            GotyeStatusCode code;
            lock (_lock)
            {
                if (loginUser == null)
                {
                    code = GotyeStatusCode.GotyeStatusCodeNotLoginYet;
                }
                else if (room == null || !rooms.Remove(room.Id))
                {
                    code = GotyeStatusCode.GotyeStatusCodeNotInRoom;
                }
                else
                {
                    code = GotyeStatusCode.GotyeStatusCodeOK;
                }
            }
            Post<RoomListener>(l => l.onLeaveRoom(code, room));
            return code;
        }

        // Starts recording a voice message to target; the recording stops by itself after maxDurationMs.
        public GotyeStatusCode StartTalk(GotyeChatTarget target, GotyeWhineMode mode, bool realtime, int maxDurationMs)
        {
            GotyeStatusCode code;
            lock (_lock)
            {
                if (loginUser == null)
                {
                    code = GotyeStatusCode.GotyeStatusCodeNotLoginYet;
                }
                else if (target == null)
                {
                    code = GotyeStatusCode.GotyeStatusCodeInvalidArgument;
                }
                else if (talkTarget != null)
                {
                    code = GotyeStatusCode.GotyeStatusCodeRecorderBusy;
                }
                else if (target is GotyeRoom && !rooms.Contains(target.Id))
                {
                    code = GotyeStatusCode.GotyeStatusCodeNotInRoom;
                }
                else
                {
                    talkTarget = target;
                    talkRealtime = realtime;
                    talkStart = Time.time;
                    talkMaxMs = maxDurationMs;
                    code = GotyeStatusCode.GotyeStatusCodeOK;
                }
            }
            Post<ChatListener>(l => l.onStartTalk(code, target, realtime));
            return code;
        }

        // Ends the recording; onStopTalk gets the audio message (to send with SendMessage).
        public GotyeStatusCode StopTalk()
        {
            lock (_lock)
            {
                if (talkTarget == null)
                {
                    return GotyeStatusCode.GotyeStatusCodeNotRecording;
                }
                FinishTalk();
            }
            return GotyeStatusCode.GotyeStatusCodeOK;
        }

        void FinishTalk()
        {
            int ms = (int)Math.Round((Time.time - talkStart) * 1000f);
            if (talkMaxMs > 0 && ms > talkMaxMs)
            {
                ms = talkMaxMs;
            }
            GotyeMessage message = new GotyeMessage();
            message.Id = ++_nextMessageId;
            message.Sender = loginUser;
            message.Receiver = talkTarget;
            message.Type = GotyeMessageType.Audio;
            message.Duration = ms;
            bool realtime = talkRealtime;
            talkTarget = null;
            Post<ChatListener>(l => l.onStopTalk(GotyeStatusCode.GotyeStatusCodeOK, realtime, message));
        }

        // Sends the message: onSendMessage here, onReceiveMessage at every other session in the receiving
        // room (or logged in as the receiving user).
        public GotyeStatusCode SendMessage(GotyeMessage message)
        {
            GotyeStatusCode code;
            lock (_lock)
            {
                if (loginUser == null)
                {
                    code = GotyeStatusCode.GotyeStatusCodeNotLoginYet;
                }
                else if (message == null || message.Receiver == null)
                {
                    code = GotyeStatusCode.GotyeStatusCodeInvalidArgument;
                }
                else if (message.Receiver is GotyeRoom && !rooms.Contains(message.Receiver.Id))
                {
                    code = GotyeStatusCode.GotyeStatusCodeNotInRoom;
                }
                else
                {
                    message.Sender = loginUser;
                    foreach (GotyeAPI other in _online)
                    {
                        if (other != this && other.Receives(message.Receiver))
                        {
                            other.Post<ChatListener>(l => l.onReceiveMessage(message));
                        }
                    }
                    code = GotyeStatusCode.GotyeStatusCodeOK;
                }
            }
            Post<ChatListener>(l => l.onSendMessage(code, message));
            return code;
        }

        bool Receives(GotyeChatTarget target)
        {
            if (target is GotyeRoom)
            {
                return rooms.Contains(target.Id);
            }
            return target is GotyeUser && target.Name == loginUser.Name;
        }

        // The media travels inside the message here, so the download is done at once.
        public GotyeStatusCode DownloadMediaInMessage(GotyeMessage message)
        {
            GotyeStatusCode code = message == null ? GotyeStatusCode.GotyeStatusCodeInvalidArgument : GotyeStatusCode.GotyeStatusCodeOK;
            Post<ChatListener>(l => l.onDownloadMediaInMessage(code, message));
            return code;
        }

        // No sound device: the play is logged.
        public GotyeStatusCode PlayMessage(GotyeMessage message)
        {
            if (message == null)
            {
                return GotyeStatusCode.GotyeStatusCodeInvalidArgument;
            }
            Debug.Log("GotyeAPI.PlayMessage " + message.Type + " from " + (message.Sender != null ? message.Sender.Name : "") + " (" + message.Duration + " ms)");
            return GotyeStatusCode.GotyeStatusCodeOK;
        }

        // Nothing is stored on disk here.
        public GotyeStatusCode ClearCache()
        {
            return GotyeStatusCode.GotyeStatusCodeOK;
        }

        // Delivers the queued outcomes to the listeners; stops a recording that reached its maximum length.
        public void MainLoop()
        {
            List<Action> calls = new List<Action>();
            lock (_lock)
            {
                if (talkTarget != null && talkMaxMs > 0 && (Time.time - talkStart) * 1000f >= talkMaxMs)
                {
                    FinishTalk();
                }
                while (pending.Count > 0)
                {
                    calls.Add(pending.Dequeue());
                }
            }
            foreach (Action call in calls)
            {
                call();
            }
        }

        void Post<T>(Action<T> call) where T : class, GotyeListener
        {
            lock (_lock)
            {
                pending.Enqueue(() =>
                {
                    List<GotyeListener> targets;
                    lock (_lock)
                    {
                        targets = new List<GotyeListener>(listeners);
                    }
                    foreach (GotyeListener listener in targets)
                    {
                        T t = listener as T;
                        if (t != null)
                        {
                            call(t);
                        }
                    }
                });
            }
        }
    }
}
