/*
 * Keeps a static list of key handlers for each key and runs them from one hidden listener object,
 * which is created on the first Regist. When Escape is released, Handle drops entries whose
 * GameObject was destroyed. It then calls the rest newest first until one returns true, so the
 * most recently opened panel gets the key first.
 */
using UnityEngine;
using System.Collections.Generic;

class KeyEvent : MonoBehaviour 
{
	
	public delegate bool KeyHandle ();
	
	public  class ObjectKeyEvent
	{
		public GameObject obj ;
		public KeyCode code ;
		public KeyHandle handle ;
		public ObjectKeyEvent(){}
		public ObjectKeyEvent(GameObject obj , KeyCode code , KeyHandle handle)
		{
			this.obj = obj ;
			this.code = code ;
			this.handle = handle ;
		}
	}
	
	static GameObject KeyListenObj = null ;
	static Dictionary<KeyCode , List<ObjectKeyEvent>> _map 
					= new Dictionary<KeyCode , List<ObjectKeyEvent>>();
	
	void Update ()
	{
		if (Input.GetKeyUp (KeyCode.Escape)) 
		{
			Handle (KeyCode.Escape);
		}
	}
	
	static void CreateListen ()
	{
		if (KeyListenObj != null)
		{
			return ;
		}
		//不能直接加U3D组件 上面LOAD一些初始组件 如LOGO等等 会霸占屏幕
		KeyListenObj = new GameObject("KeyEventListen");
		KeyListenObj.AddComponent<KeyEvent> ();
	}
	
	public static void Regist (ObjectKeyEvent ev)
	{
		CreateListen ();
		if( _map.ContainsKey (ev.code) )
		{
			_map[ev.code].Add (ev);
		}
		else
		{
			List<ObjectKeyEvent> list = new List<ObjectKeyEvent>();
			list.Add (ev); 
			_map.Add (ev.code , list) ;
		}
		
	}
	
	static void Handle (KeyCode code)
	{
		if (!_map.ContainsKey (code)) 
		{
			return ;
		}
		// Dead entries are collected first and removed after the loop, because removing from
		// _map[code] inside foreach would throw.
		List<ObjectKeyEvent> listTemp = new List<ObjectKeyEvent>();
		foreach (ObjectKeyEvent ob in _map[code]) 
		{
			// In Unity a destroyed GameObject compares equal to null, which is how closed panels
			// are detected here.
			if (ob.obj == null) 
			{
				listTemp.Add (ob);
			}
		}
		foreach (ObjectKeyEvent ob in listTemp) 
		{
			_map[code].Remove (ob);
		}
		int size = _map[code].Count;
		for (int i = size-1;i >= 0;i--) 
		{
			if (_map[code][i].handle ())
			{
				//如果某个UI处理后返回为true  表示处理完毕 
				// 该弹框消失后可能会还有其他弹框  刷新后马上又按了返回的话就会同过判断 从而任务弹框中断
				break ;
			}
		}
	}
}
