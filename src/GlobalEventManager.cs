/*
 * A static publish-and-subscribe hub: the AddListener overloads store each handler in a per-event
 * list, and the Broadcast overloads walk a snapshot of that list and call each handler whose
 * delegate type fits the argument types at the call site. Handlers of other arities under the same
 * event are skipped without error. Calling Initialize is optional, because adding a listener
 * creates the table itself. The GlobalEvent values are the only keys.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Every event that the scripts send through GlobalEventManager.
/// </summary>
public enum GlobalEvent
{
    ADS_FINISHED,
    BACKGROUND_SELECTION_CHANGED,
    BACKGROUND_SELECTION_CHANGED_TOOKEFFECT,
    BOMB_GENERATED,
    BOMB_HIT,
    BOX_OPEN,
    BOX_SHAKING_START,
    CANCEL_BOMBS,
    CANCEL_REQUEST_EXTRA_LIFE_GENERATION,
    CANDY_FELL,
    CANDY_GENERATED,
    CANDY_SLICED,
    CLOSE_CHOOSER_PANEL_EVENT,
    CLOSE_CREDITS_DIALOG,
    CLOSE_GIFT_ANIMATION,
    CLOSE_INDIVIDUAL_PURCHASE_WINDOW,
    CLOSE_RESULT_WINDOW,
    COINS_SPREAD,
    COIN_COLLECTED,
    COLLECT_FIRST_GOLD,
    COMBO_REACHED,
    CONFIRM_PURCHASE_ITEM,
    DO_CREATION_ITEM_ONE,
    DO_CREATION_ITEM_TWO,
    FIERCE_MODE_ACTIVATED,
    FIERCE_MODE_DEACTIVATED,
    FINISHED_FROM_TIME_OUT,
    GAME_LOST,
    GENERATE_BOMB,
    GENERATE_COINS,
    GENERATE_EXTRA_LIFE_CANDY,
    GENERATE_EXTRA_TIME_CANDY,
    GENERATE_GOLD_CANDY,
    GENERATE_PINATA_CANDY,
    GENERATE_RANDOM_CANDY_ITEM_AND_SLICED,
    GOLDS_CHANGED,
    GOLD_CANDY_GENERATED,
    GOLD_CANDY_SLICED,
    GOLD_RESULT_ARRIVED,
    HIDE_DONT_HAVE_ENOUGH,
    HIDE_PURCHASE_BUTTON,
    HIDE_VIDEO_ADD_DIALOG,
    KILL_PLAYER,
    LEVEL_RESTARTED,
    LEVEL_STARTED,
    LIFE_CANDY_SLICED,
    LIVES_CHANGED,
    LOST_LIFE,
    NOTIFY_ENOUGH_GOLD_TO_UNLOCK_NEW_ITEM,
    NOTIFY_GIFT_OF_GOLDS,
    NOTIFY_WATCH_VIDEO,
    OPEN_CHOOSER_PANEL_EVENT,
    PAUSE_LEVEL,
    PINATA_SLICED,
    PLAYER_DIED,
    PLAY_GIFT_MIDDLE_SOUND,
    PLAY_PLUS_ONE_ANIMATION,
    PLAY_SLICESOUND_ONLY,
    PLAY_VIDEO,
    QUERY_RESULT_INFO,
    QUERY_SCORE,
    REQUEST_ACTIVATE_FIERCE_MODE,
    REQUEST_EXTRA_LIFE_GENERATION,
    RESUME_LEVEL,
    SCORE_CHANGED,
    SCORE_RESULT_ARRIVED,
    SCORE_RESULT_SENT,
    SHAKE_CAMERA,
    SHOWE_INDIVIDUAL_PURCHASE_WINDOW,
    SHOW_CREDITS_DIALOG,
    SHOW_DONT_HAVE_ENOUGH,
    SHOW_GRANT_GIFT_ANIMATION,
    SHOW_PURCHASE_BUTTON,
    SHOW_VIDEO_ADD_DIALOG,
    SOUND_CONFIG_CHANGED,
    SWITCH_TO_BACKGROUNDS,
    SWITCH_TO_BLADS,
    SWORD_CHOOSEN,
    SWORD_SELECTION_CHANGED,
    SWORD_SELECTION_CHANGED_TOOKEFFECT,
    TICK_PURCHASE_WINDOW,
    TICK_SELECTION,
    TICK_VALUE_CHANGED,
    TIME_CANDY_GENERATED,
    TIME_CANDY_SLICED,
    TIME_OUT,
    TIME_UPDATED,
    UPDATE_PLAYER_INFO,
    VIDEO_ADD_AVAILABLE,
    VIDEO_WATCHED,
    WAVE_FINISHED
}

/// <summary>
/// Static event hub keyed by GlobalEvent. A listener is an Action with no, one or two arguments;
/// Broadcast calls only the listeners of that event whose delegate takes the given arguments.
/// </summary>
public static class GlobalEventManager
{
    /// <summary>
    /// Stays null until the first AddListener or Initialize call; each event key maps to its
    /// handlers in the order they were added.
    /// </summary>
    private static Dictionary<GlobalEvent, List<Delegate>> eventTable;

    /// <summary>
    /// Creates the listener table if there is none. Listeners that scripts added before this call
    /// are kept.
    /// </summary>
    public static void Initialize()
    {
        if (eventTable == null)
        {
            eventTable = new Dictionary<GlobalEvent, List<Delegate>>();
        }
    }

    public static void AddListener(GlobalEvent globalEvent, Action handler)
    {
        AddDelegate(globalEvent, handler);
    }

    public static void AddListener<T>(GlobalEvent globalEvent, Action<T> handler)
    {
        AddDelegate(globalEvent, handler);
    }

    public static void AddListener<T, U>(GlobalEvent globalEvent, Action<T, U> handler)
    {
        AddDelegate(globalEvent, handler);
    }

    public static void RemoveListener(GlobalEvent globalEvent, Action handler)
    {
        RemoveDelegate(globalEvent, handler);
    }

    public static void RemoveListener<T>(GlobalEvent globalEvent, Action<T> handler)
    {
        RemoveDelegate(globalEvent, handler);
    }

    public static void RemoveListener<T, U>(GlobalEvent globalEvent, Action<T, U> handler)
    {
        RemoveDelegate(globalEvent, handler);
    }

    public static void Broadcast(GlobalEvent globalEvent)
    {
        // With no table or no listeners, the snapshot is empty and nothing runs; an exception
        // thrown by a listener leaves this loop, so the listeners after it are not called for this
        // broadcast.
        foreach (Delegate listener in GetListeners(globalEvent))
        {
            // A listener added as Action<T> or Action<T, U> fails this cast and is skipped here.
            Action action = listener as Action;
            if (action != null)
            {
                action();
            }
        }
    }

    public static void Broadcast<T>(GlobalEvent globalEvent, T arg1)
    {
        foreach (Delegate listener in GetListeners(globalEvent))
        {
            // T comes from the call site, so Broadcast(GlobalEvent.SCORE_CHANGED, 5) infers int:
            // an Action<int> listener runs, while an Action<long> listener is skipped. Because
            // Action<T> is contravariant, an Action<object> listener is still called when T is a
            // reference type such as string.
            Action<T> action = listener as Action<T>;
            if (action != null)
            {
                action(arg1);
            }
        }
    }

    public static void Broadcast<T, U>(GlobalEvent globalEvent, T arg1, U arg2)
    {
        foreach (Delegate listener in GetListeners(globalEvent))
        {
            // Argument order must match too: an Action<string, int> listener is not called by
            // Broadcast<int, string>.
            Action<T, U> action = listener as Action<T, U>;
            if (action != null)
            {
                action(arg1, arg2);
            }
        }
    }

    private static void AddDelegate(GlobalEvent globalEvent, Delegate handler)
    {
        // Scripts may add listeners before Setup calls Initialize.
        Initialize();

        List<Delegate> listeners;
        if (!eventTable.TryGetValue(globalEvent, out listeners))
        {
            listeners = new List<Delegate>();
            eventTable.Add(globalEvent, listeners);
        }
        // Duplicates are not checked, so a handler added twice runs twice for each broadcast.
        listeners.Add(handler);
    }

    /// <summary>
    /// Removes one listener with the same delegate type, target and method.
    /// </summary>
    private static void RemoveDelegate(GlobalEvent globalEvent, Delegate handler)
    {
        List<Delegate> listeners;
        if (eventTable != null && eventTable.TryGetValue(globalEvent, out listeners))
        {
            // List.Remove drops only the first equal delegate, so after two adds one copy stays;
            // removing a handler that was never added changes nothing, and an emptied list stays
            // in the table.
            listeners.Remove(handler);
        }
    }

    /// <summary>
    /// A copy of the event's listeners, so a listener may add or remove listeners while a
    /// broadcast runs; those changes count from the next broadcast.
    /// </summary>
    private static Delegate[] GetListeners(GlobalEvent globalEvent)
    {
        List<Delegate> listeners;
        if (eventTable != null && eventTable.TryGetValue(globalEvent, out listeners))
        {
            return listeners.ToArray();
        }
        // A fresh empty array, so a broadcast to an event that has never had listeners does
        // nothing.
        return new Delegate[0];
    }
}
