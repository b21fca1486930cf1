// A cell of an InfiniteScroll, showing the item at the index the scroll gives it.
public abstract class ScrollItem : CachedMonoBehaviour
{
	// The item index shown, -1 while the cell shows none.
	internal int itemIndex = -1;

	// The cell's length along the scroll for the item at index.
	public abstract float GetVirtualLength(int index);

	public abstract void UpdateItemImpl(int index);

	// Shows the current item again.
	public void UpdateItem()
	{
		if (itemIndex >= 0)
			UpdateItemImpl(itemIndex);
	}
}
