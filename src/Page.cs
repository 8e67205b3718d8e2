using System.Collections.Generic;

/// <summary>
/// One page of the store, with at most nine items.
/// </summary>
public class Page {
	public string title;
	public List<StoreItem> items = new List<StoreItem>();
}
