/*
 * Lazily creates one shared EventDispatcher that exposes a single EventManager; the public
 * constructor still lets callers create other instances, each with its own manager.
 */
using UnityEngine;

public class EventDispatcher
{

    //自己的事件管理器
    private EventManager eventCommonManager = new EventManager() ;

    //事件系统单态

    private static EventDispatcher instance;

	public EventDispatcher () {
		
	}

    public static EventDispatcher GetInstance()
    {
        if ( instance == null )
        {
            instance = new EventDispatcher() ;
        }
        return instance;
    }

    public EventManager MainEventManager
    {
        get{
            return eventCommonManager;
        }
        private set
        {
        }
    }
}
