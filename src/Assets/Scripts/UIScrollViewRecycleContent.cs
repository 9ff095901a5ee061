// What UIScrollViewRecycle hands to cellForRowAtIndexPath: the cell shown at that index.
public class UIScrollViewRecycleContent
{
	public UIScrollViewRecycleCell cell;
	public int indexPath;
}
