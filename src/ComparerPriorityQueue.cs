using System.Collections.Generic;

/// <summary>
/// A priority queue ordered by a comparer: Dequeue removes the element the comparer puts first.
/// The comparer is asked at Dequeue time, so elements whose scores change while queued (as A*'s
/// f-scores do) are still taken in their current order.
/// </summary>
public class ComparerPriorityQueue<T> {
	IComparer<T> _comparer;
	bool _allowDuplicates;
	List<T> _items = new List<T>();

	/// <summary>
	/// With allowDuplicates false, Add ignores an element equal to one already queued.
	/// </summary>
	public ComparerPriorityQueue(IComparer<T> comparer, bool allowDuplicates) {
		_comparer = comparer;
		_allowDuplicates = allowDuplicates;
	}

	public int Count { get { return _items.Count; } }

	public void Add(T item) {
		if (!_allowDuplicates && _items.Contains(item)) { return; }
		_items.Add(item);
	}

	/// <summary>
	/// Of elements that compare equal, the one added first comes out first.
	/// </summary>
	public T Dequeue() {
		int first = 0;
		for (int i = 1; i < _items.Count; i++) {
			if (_comparer.Compare(_items[i], _items[first]) < 0) { first = i; }
		}
		T item = _items[first];
		_items.RemoveAt(first);
		return item;
	}

	public void Clear() {
		_items.Clear();
	}
}
