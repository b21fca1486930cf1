// A bounded history: Add pushes, Pop takes the newest, and when full the oldest is dropped.
public class CircularQuene<T>
{
	readonly T[] __items;
	int __head;

	public int Count { get; private set; }

	public CircularQuene(int capacity)
	{
		__items = new T[capacity];
	}

	public void Add(T item)
	{
		__items[__head] = item;
		__head = (__head + 1) % __items.Length;
		if (Count < __items.Length)
			Count++;
	}

	public T Pop()
	{
		__head = (__head + __items.Length - 1) % __items.Length;
		Count--;
		T item = __items[__head];
		__items[__head] = default(T);
		return item;
	}

	public void Clear()
	{
		System.Array.Clear(__items, 0, __items.Length);
		__head = 0;
		Count = 0;
	}
}
