/*
 * A static event hub for game screens. Each event has a delegate type, a public static multicast
 * field, a raise method that calls the field only when a handler is registered, and add/remove
 * methods that use += and -=. Code that raises an event and code that listens never refer to each
 * other; ColliderCard, for example, raises the select-card and drag-end events. Most events pass
 * raw byte[] payloads on untouched, so each handler decodes them. Handlers run synchronously in
 * registration order, and an exception in one stops the rest.
 */
using UnityEngine;
class EventGameDispatcher
{

    public delegate void GameCancelHuEventHandler();
    /// <summary>
    /// The fields are public, so code can also assign them directly, which replaces every
    /// registered handler instead of adding one.
    /// </summary>
    public static GameCancelHuEventHandler gameCancelHuEventHandler;
    public static void EventGameCancelHu()
    {
        // Removing the last handler with -= sets the field back to null, which is why every raise
        // method checks for null first.
        if (null != gameCancelHuEventHandler)
        {
            gameCancelHuEventHandler();
        }
    }
    /// <summary>
    /// Call this in a listener's setup and pair it with the remove method in its teardown;
    /// otherwise the static field keeps a reference to the listener and keeps calling it.
    /// </summary>
    public static void addGameCancelHuEventHandler(GameCancelHuEventHandler func)
    {
        // Adding the same method twice makes it run twice per raise, and it then takes two
        // removals to clear it.
        gameCancelHuEventHandler += func;
    }
    public static void removeGameCancelHuEventHandler(GameCancelHuEventHandler func)
    {
        // Removes the last matching registration; removing a method that was never added leaves
        // the field unchanged.
        gameCancelHuEventHandler -= func;
    }

    /// <summary>
    /// Passes one int value through to handlers unchanged.
    /// </summary>
    public delegate void GameUserRightClickOutCardEventHandler(int value);
    public static GameUserRightClickOutCardEventHandler gameUserRightClickOutCardEventHandler;
    public static void EventGameUserRightClickOutCard(int value)
    {
        if (null != gameUserRightClickOutCardEventHandler)
        {
            // Handlers added while a raise is running are not called until the next raise, because
            // the delegate being invoked does not change.
            gameUserRightClickOutCardEventHandler(value);
        }
    }
    public static void addGameUserRightClickOutCardEventHandler(GameUserRightClickOutCardEventHandler func)
    {
        gameUserRightClickOutCardEventHandler += func;
    }
    public static void removeGameUserRightClickOutCardEventHandler(GameUserRightClickOutCardEventHandler func)
    {
        gameUserRightClickOutCardEventHandler -= func;
    }

    /// <summary>
    /// Raised by ColliderCard.OnClick with the clicked card's GameObject.
    /// </summary>
    public delegate void GameSelectCardEventHandler(GameObject card);
    public static GameSelectCardEventHandler gameSelectCardEventHandler;
    public static void EventGameSelectCard(GameObject card)
    {
        if (null != gameSelectCardEventHandler)
        {
            // Handlers removed while this raise is running are still called in it, since the
            // invocation list of the delegate being invoked stays the same.
            gameSelectCardEventHandler(card);
        }
    }
    public static void addGameSelectCardEventHandler(GameSelectCardEventHandler func)
    {
        gameSelectCardEventHandler += func;
    }
    public static void removeGameSelectCardEventHandler(GameSelectCardEventHandler func)
    {
        gameSelectCardEventHandler -= func;
    }

    /// <summary>
    /// The enter, change-table, return, exit and ready events take no arguments, so handlers get
    /// only the notification.
    /// </summary>
    public delegate void GameEnterGameEventHandler();
    public static GameEnterGameEventHandler gameEnterGameEventHandler;
    public static void EventGameEnter()
    {
        if (null != gameEnterGameEventHandler)
        {
            gameEnterGameEventHandler();
        }
    }
    public static void addGameEnterGameEventHandler(GameEnterGameEventHandler func)
    {
        gameEnterGameEventHandler += func;
    }
    public static void removeGameEnterGameEventHandler(GameEnterGameEventHandler func)
    {
        gameEnterGameEventHandler -= func;
    }

    public delegate void GameChangeTableEventHandler();
    public static GameChangeTableEventHandler gameChangeTableEventHandler;
    public static void EventGameChangeTable()
    {
        if (null != gameChangeTableEventHandler)
        {
            gameChangeTableEventHandler();
        }
    }
    public static void addGameChangeTableEventHandler(GameChangeTableEventHandler func)
    {
        gameChangeTableEventHandler += func;
    }
    public static void removeGameChangeTableEventHandler(GameChangeTableEventHandler func)
    {
        gameChangeTableEventHandler -= func;
    }

    /// <summary>
    /// Return and exit are separate events; raising one does not raise the other.
    /// </summary>
    public delegate void GameReturnEventHandler();
    public static GameReturnEventHandler gameReturnEventHandler;
    public static void EventGameReturn()
    {
        if (null != gameReturnEventHandler)
        {
            gameReturnEventHandler();
        }
    }
    public static void addGameReturnEventHandler(GameReturnEventHandler func)
    {
        gameReturnEventHandler += func;
    }
    public static void removeGameReturnEventHandler(GameReturnEventHandler func)
    {
        gameReturnEventHandler -= func;
    }

    public delegate void GameExitEventHandler();
    public static GameExitEventHandler gameExitEventHandler;
    public static void EventGameExit()
    {
        if (null != gameExitEventHandler)
        {
            gameExitEventHandler();
        }
    }
    public static void addGameExitEventHandler(GameExitEventHandler func)
    {
        gameExitEventHandler += func;
    }
    public static void removeGameExitEventHandler(GameExitEventHandler func)
    {
        gameExitEventHandler -= func;
    }

    /// <summary>
    /// Like the other parameterless events, ready can be raised with no listeners, and the call
    /// then does nothing.
    /// </summary>
    public delegate void GameReadyEventHandler();
    public static GameReadyEventHandler gameReadyEventHandler;
    public static void EventGameReady()
    {
        if (null != gameReadyEventHandler)
        {
            gameReadyEventHandler();
        }
    }
    public static void addGameReadyEventHandler(GameReadyEventHandler func)
    {
        gameReadyEventHandler += func;
    }
    public static void removeGameReadyEventHandler(GameReadyEventHandler func)
    {
        gameReadyEventHandler -= func;
    }

    /// <summary>
    /// Raised by ColliderCard.OnDragDropEnd, where src is the parent the card left and dst is the
    /// parent it ended under.
    /// </summary>
    public delegate void DragDropCardEndEventHandler(GameObject src, GameObject dst);
    public static DragDropCardEndEventHandler dragDropCardEndEventHandler;
    public static void DragDropCardEndEvent(GameObject src, GameObject dst)
    {
        if (null != dragDropCardEndEventHandler)
        {
            dragDropCardEndEventHandler(src, dst);
        }
    }
    public static void addDragDropCardEndEventHandler(DragDropCardEndEventHandler func)
    {
        dragDropCardEndEventHandler += func;
    }
    public static void removeDragDropCardEndEventHandler(DragDropCardEndEventHandler func)
    {
        dragDropCardEndEventHandler -= func;
    }


    /// <summary>
    /// Takes an opCode and opCard pair of ints and forwards them as given.
    /// </summary>
    public delegate void GameCangOverEvnetHandler(int opCode, int opCard);
    public static GameCangOverEvnetHandler gameCangOverEvnetHandler;
    public static void EventGameCangOver(int opCode, int opCard)
    {
        if (null != gameCangOverEvnetHandler)
        {
            gameCangOverEvnetHandler(opCode, opCard);
        }
    }
    public static void addGameCangOverEvnetHandler(GameCangOverEvnetHandler func)
    {
        gameCangOverEvnetHandler += func;
    }
    public static void removeGameCangOverEvnetHandler(GameCangOverEvnetHandler func)
    {
        gameCangOverEvnetHandler -= func;
    }

    /// <summary>
    /// Has the same int-pair signature as the cang-over event but its own list, so a listener for
    /// one is not called for the other.
    /// </summary>
    public delegate void GameOperateOverEventHandler(int opCode, int opCard);
    public static GameOperateOverEventHandler gameOperateOverEventHandler;
    public static void EventGameOperateOver(int opCode, int opCard)
    {
        if (null != gameOperateOverEventHandler)
        {
            gameOperateOverEventHandler(opCode, opCard);
        }
    }
    public static void addGameOperateOverEventHandler(GameOperateOverEventHandler func)
    {
        gameOperateOverEventHandler += func;
    }
    public static void removeGameOperateOverEventHandler(GameOperateOverEventHandler func)
    {
        gameOperateOverEventHandler -= func;
    }

    /// <summary>
    /// From here on, each event forwards a raw byte[] payload. The dispatcher neither copies nor
    /// parses it, so every handler gets the same array.
    /// </summary>
    public delegate void GameTuoGuanEventHandler(byte[] data);
    public static GameTuoGuanEventHandler gameTuoGuanEventHandler;
    public static void EventGameTuoGuan(byte[] data)
    {
        if (null != gameTuoGuanEventHandler)
        {
            gameTuoGuanEventHandler(data);
        }
    }
    public static void addGameTuoGuanEventHandler(GameTuoGuanEventHandler func)
    {
        gameTuoGuanEventHandler += func;
    }
    public static void removeGameTuoGuanEventHandler(GameTuoGuanEventHandler func)
    {
        gameTuoGuanEventHandler -= func;
    }

    /// <summary>
    /// The end-score, table-card and game-end payloads are passed on as they are, and each handler
    /// reads them in whatever layout it expects.
    /// </summary>
    public delegate void GameEndScoreEventHandler(byte[] data);
    public static GameEndScoreEventHandler gameEndScoreEventHandler;
    public static void EventGameEndScore(byte[] data)
    {
        if (null != gameEndScoreEventHandler)
        {
            gameEndScoreEventHandler(data);
        }
    }
    public static void addGameEndScoreEventHandler(GameEndScoreEventHandler func)
    {
        gameEndScoreEventHandler += func;
    }
    public static void removeGameEndScoreEventHandler(GameEndScoreEventHandler func)
    {
        gameEndScoreEventHandler -= func;
    }

    public delegate void GameTableCardEventHandler(byte[] data);
    public static GameTableCardEventHandler gameTableCardEventHandler;
    public static void EventGameTableCard(byte[] data)
    {

        if (null != gameTableCardEventHandler)
        {
            gameTableCardEventHandler(data);
        }
    }
    public static void addGameTableCardEventHandler(GameTableCardEventHandler func)
    {
        gameTableCardEventHandler += func;
    }
    public static void removeGameTableCardEventHandler(GameTableCardEventHandler func)
    {
        gameTableCardEventHandler -= func;
    }

    public delegate void GameEndEventHandler(byte[] data);
    public static GameEndEventHandler gameEndEventHandler;
    public static void EventGameEnd(byte[] data)
    {
        // Sets Global.MatchMsg to a fixed waiting notice before any handler runs, so the message
        // is set even when no handler is registered.
        Global.MatchMsg = "其他玩家游戏还在进行，请稍等";
        if (null != gameEndEventHandler)
        {
            gameEndEventHandler(data);
        }
    }
    public static void addGameEndEventHandler(GameEndEventHandler func)
    {
        gameEndEventHandler += func;
    }
    public static void removeGameEndEventHandler(GameEndEventHandler func)
    {
        gameEndEventHandler -= func;
    }

    /// <summary>
    /// Operate result and operate notify keep separate lists with the same byte[] signature, and
    /// one method with that signature can be registered on both.
    /// </summary>
    public delegate void GameOperateResultEventHandler(byte[] data);
    public static GameOperateResultEventHandler gameOperateResultEventHandler;
    public static void EventGameOperateResult(byte[] data)
    {
        if (null != gameOperateResultEventHandler)
        {
            gameOperateResultEventHandler(data);
        }
    }
    public static void addGameOperateResultEventHandler(GameOperateResultEventHandler func)
    {
        gameOperateResultEventHandler += func;
    }
    public static void removeGameOperateResultEventHandler(GameOperateResultEventHandler func)
    {
        gameOperateResultEventHandler -= func;
    }

    public delegate void GameOperateNotifyEventHandler(byte[] data);
    public static GameOperateNotifyEventHandler gameOperateNotifyEventHandler;
    public static void EventGameOperateNotify(byte[] data)
    {
        if (null != gameOperateNotifyEventHandler)
        {
            gameOperateNotifyEventHandler(data);
        }
    }
    public static void addGameOperateNotifyEventHandler(GameOperateNotifyEventHandler func)
    {
        gameOperateNotifyEventHandler += func;
    }
    public static void removeGameOperateNotifyEventHandler(GameOperateNotifyEventHandler func)
    {
        gameOperateNotifyEventHandler -= func;
    }

    /// <summary>
    /// If a handler writes into the array, the change is visible to every later handler, because
    /// they all share the same reference.
    /// </summary>
    public delegate void GameOutCardEventHandler(byte[] data);
    public static GameOutCardEventHandler gameOutCardEventHandler;
    public static void EventGameOutCard(byte[] data)
    {
        if (null != gameOutCardEventHandler)
        {
            gameOutCardEventHandler(data);
        }
    }
    public static void addGameOutCardEventHandler(GameOutCardEventHandler func)
    {
        gameOutCardEventHandler += func;
    }
    public static void removeGameOutCardEventHandler(GameOutCardEventHandler func)
    {
        gameOutCardEventHandler -= func;
    }

    public delegate void GameSendCardEventHandler(byte[] data);
    public static GameSendCardEventHandler gameSendCardEventHandler;
    public static void EventGameSendCard(byte[] data)
    {
        if (null != gameSendCardEventHandler)
        {
            gameSendCardEventHandler(data);
        }
    }
    public static void addGameSendCardEventHandler(GameSendCardEventHandler func)
    {
        gameSendCardEventHandler += func;
    }
    public static void removeGameSendCardEventHandler(GameSendCardEventHandler func)
    {
        gameSendCardEventHandler -= func;
    }

    /// <summary>
    /// The cang info, send-cang-card and cang result events keep separate handler lists with
    /// identical signatures.
    /// </summary>
    public delegate void GameCangInfoEventHandler(byte[] data);
    public static GameCangInfoEventHandler gameCangInfoEventHandler;
    public static void EventGameCangInfo(byte[] data)
    {
        if (null != gameCangInfoEventHandler)
        {
            gameCangInfoEventHandler(data);
        }
    }
    public static void addGameCangInfoEventHandler(GameCangInfoEventHandler func)
    {
        gameCangInfoEventHandler += func;
    }
    public static void removeGameCangInfoEventHandler(GameCangInfoEventHandler func)
    {
        gameCangInfoEventHandler -= func;
    }

    public delegate void GameSendCangCardEventHandler(byte[] data);
    public static GameSendCangCardEventHandler gameSendCangCardEventHandler;
    /// <summary>
    /// Raise methods return nothing, so listeners cannot report back through the dispatcher.
    /// </summary>
    public static void EventGameSendCangCard(byte[] data)
    {
        if (null != gameSendCangCardEventHandler)
        {
            gameSendCangCardEventHandler(data);
        }
    }
    public static void addGameSendCangCardEventHandler(GameSendCangCardEventHandler func)
    {
        gameSendCangCardEventHandler += func;
    }
    public static void removeGameSendCangCardEventHandler(GameSendCangCardEventHandler func)
    {
        gameSendCangCardEventHandler -= func;
    }

    public delegate void GameCangResultEventHandler(byte[] data);
    public static GameCangResultEventHandler gameCangResultEventHandler;
    public static void EventGameCangResult(byte[] data)
    {
        if (null != gameCangResultEventHandler)
        {
            gameCangResultEventHandler(data);
        }
    }
    public static void addGameCangResultEventHandler(GameCangResultEventHandler func)
    {
        gameCangResultEventHandler += func;
    }
    public static void removeGameCangResultEventHandler(GameCangResultEventHandler func)
    {
        gameCangResultEventHandler -= func;
    }

    public delegate void GameStartPlayEventHandler(byte[] data);
    /// <summary>
    /// This field is named ...Callback rather than ...Handler, but its add and remove methods keep
    /// the usual names.
    /// </summary>
    public static GameStartPlayEventHandler gameStartPlayEventCallback;
    public static void EventGameStartPlay(byte[] data)
    {
        if (null != gameStartPlayEventCallback)
        {
            gameStartPlayEventCallback(data);
        }
    }
    public static void addGameStartPlayEventHandler(GameStartPlayEventHandler func)
    {
        gameStartPlayEventCallback += func;
    }
    public static void removeGameStartPlayEventHandler(GameStartPlayEventHandler func)
    {
        gameStartPlayEventCallback -= func;
    }

    public delegate void GameStartCangEventHandler(byte[] data);
    /// <summary>
    /// Same pattern as StartPlay: addGameStartCangEventHandler stores into
    /// gameStartCangEventCallback.
    /// </summary>
    public static GameStartCangEventHandler gameStartCangEventCallback;
    public static void EventGameStartCang(byte[] data)
    {
        if (null != gameStartCangEventCallback)
        {
            gameStartCangEventCallback(data);
        }
    }
    public static void addGameStartCangEventHandler(GameStartCangEventHandler func)
    {
        gameStartCangEventCallback += func;
    }
    public static void removeGameStartCangEventHandler(GameStartCangEventHandler func)
    {
        gameStartCangEventCallback -= func;
    }
}
