/*
 * A growable list stored in an array plus a public End count, where only slots below End hold
 * items. Add doubles capacity when full. Insert and RemoveAt swap items with the last slot, so
 * item order is not kept. Clear only resets End and leaves old references in the array, while
 * ClearFully sets them to default first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ice
{

	/* referrencing something instead querying for it */
	public class FastList<T> : IEnumerable, IEnumerable<T>, IList<T> {
		T[] array;
		public int End;
		
		public FastList() : this(10) { }
		public FastList(int capacity) {
			array = new T[capacity];
		}

		public FastList(IEnumerable<T> enumerable) : this(enumerable.Count()) {
			this.AddRange(enumerable);

		}

		IEnumerator IEnumerable.GetEnumerator() {
			for(var i=0; i<End; i++) {
				yield return array[i];
			}
		}
		
		public void AddRange(IEnumerable<T> enumerable) {
			foreach(var item in enumerable) {
				this.Add(item);
			}
		}

		public void Add (T item) {
			if (array.Length == End) {
				// Doubling with a floor of 4 keeps a zero-capacity list growing: capacity 0
				// becomes 4, then 8.
				T[] temp = new T[System.Math.Max(array.Length * 2, 4)];
				CopyTo(temp, 0);
				array = temp;
			}
			array[End] = item;
			End++;
		}
		
		public void Clear () {
			End = 0;
		}

		public void ClearFully () {
			for(var i=0; i<End; i++) {
				array[i] = default(T);
			}
			End = 0;
		}
		
		public bool Contains (T item) {
			for (int i = 0; i < End; i++) {
				if(array[i].Equals(item)) return true;
			}
			return false;
		}
		
		public void CopyTo (T[] array, int arrayIndex) {
			for(int i=0; i<End; i++) {
				array[i+arrayIndex] = this.array[i];
			}
		}
		
		public int Count {
			get { return End; } 
		}
		
		public bool IsReadOnly {
			get { return false; }
		}
		
		public bool Remove (T item) {
			for (int i = 0; i < End; i++) {
				if(array[i].Equals(item)) {
					RemoveAt (i);
					return true;
				}
			}
			return false;
		}
		
		public IEnumerator<T> GetEnumerator () {
			for(var i=0; i<End; i++) {
				yield return array[i];
			}
		}
		
		public int IndexOf (T item) {
			for (int i = 0; i < End; i++) {
				if(array[i].Equals(item)) {
					return i;
				}
			}
			return -1;
		}

		public void Insert (int index, T item) {
			if(index < End) {
				// Moves the item at index to the end, then puts the new item in its place, so
				// inserting X at 1 into [a,b,c] gives [a,X,c,b].
				Add (array[index]);
				array[index] = item;
			} else if (index == End) {
				Add(item);
			} else {
				throw new System.IndexOutOfRangeException(string.Format("Index: {0} End: {1}", index, End));
			}
		}
		
		public void RemoveAt (int index) {
			if(index < End) {
				// Fills the gap with the last item, so removing index 0 from [a,b,c] gives [c,b].
				End--;
				array[index] = array[End];
			} else {
				throw new System.IndexOutOfRangeException(string.Format("Index: {0} End: {1}", index, End));
			}
		}

		/// <summary>
		/// Returns default(T) instead of throwing when index is at or past End.
		/// </summary>
		public T SafeGet (int index) {
			if(index < End) {
				return array[index];
			} else {
				return default(T);
			}
		}
		
		public T this [int index] {
			get {
				if(index < End) {
					return array[index];
				} else {
					throw new System.IndexOutOfRangeException(string.Format("Index: {0} End: {1}", index, End));
				}
			}
			set { if(index < End) {
					array[index] = value;
				} else {
					throw new System.IndexOutOfRangeException(string.Format("Index: {0} End: {1}", index, End));
				}
			} 
		}
	}
}
