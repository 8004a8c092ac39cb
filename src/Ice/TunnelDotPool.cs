using UnityEngine;
using System.Collections;
using Ice;
using System.Collections.Generic;

namespace Ice
{
	public class TunnelDotPool : MonoBehaviour
	{
		public static TunnelDotPool Instance;
		public TunnelRendererDot DotPrefab;
		public TunnelLineObject TunnelLinePrefab;

		Stack<TunnelRendererDot> pool = new Stack<TunnelRendererDot>();

		List<GameObject> listOfAll = new List<GameObject>(1000); 

		void Awake()
		{
			Instance = this;
		}

		public void CreatePool()
		{
			DestroyEverything();

			pool.Clear();
		}

		void RefillPool(int count)
		{
		}

		/// <summary>
		/// The instance is made on the main thread. WaitOne blocks the caller until that has run,
		/// so lineObject is set before it is returned.
		/// </summary>
		public TunnelLineObject GetTunnelLineObject()
		{
			TunnelLineObject lineObject = null;
			MainThreadDispatcher.instance.RunOnMainThread(()=>
			{
				{
					lineObject = Object.Instantiate(TunnelLinePrefab);
					listOfAll.Add(lineObject.gameObject);
				}
			}).WaitOne();

			return lineObject;
		}

		/// <summary>
		/// Removes only the line objects this pool made. Dots passed to Put are not in listOfAll.
		/// </summary>
		public void DestroyEverything()
		{
			for(int i = 0; i < listOfAll.Count; ++i)
			{
				Destroy(listOfAll[i]);
			}
			listOfAll.Clear();
		}

		public void Put(TunnelRendererDot dot)
		{
			pool.Push(dot);
		}
	}
}
