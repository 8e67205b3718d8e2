using System;
using System.Collections.Generic;

/// <summary>
/// A group of store items under one title.
/// </summary>
[Serializable]
public class Category {
	public string title;
	public List<StoreItem> items = new List<StoreItem>();
}
