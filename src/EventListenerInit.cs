using UnityEngine;
using VoxelBusters.NativeExample;
using MiniJSON;
using VoxelBusters.Utility;

public class EventListenerInit : MonoBehaviour {

	public static void InitEventListener()
	{
	
	}

}
