/*
 * Holds one level collectable: its display, image and tag names, the required and picked counts,
 * and placement settings; it can copy itself.
 */
using System;

public class CollectableItem : ICloneable
{
	public string itemName;
	public string imageName;
	public string tagName;
	public int totalAmount;
	public int pickedAmount;
	public int minDistance;
	public bool maxDistance;
	public int offset;

	public CollectableItem(string itemName, string imageName, string tagName, int totalAmount, bool maxDistance, int offset)
	{
		this.itemName = itemName;
		this.imageName = imageName;
		this.tagName = tagName;
		this.pickedAmount = 0;
		this.totalAmount = totalAmount;
		this.maxDistance = maxDistance;
		this.offset = offset;
	}

	/// <summary>
	/// Unlike the first overload, this one sets minDistance and leaves maxDistance false and offset
	/// 0.
	/// </summary>
	public CollectableItem(string itemName, string imageName, string tagName, int totalAmount, int minDistance)
	{
		this.itemName = itemName;
		this.imageName = imageName;
		this.tagName = tagName;
		this.pickedAmount = 0;
		this.totalAmount = totalAmount;
		this.minDistance = minDistance;
	}

	public CollectableItem(string itemName, string imageName, string tagName, int pickedAmount, int totalAmount, int minDistance)
	{
		this.itemName = itemName;
		this.imageName = imageName;
		this.tagName = tagName;
		this.pickedAmount = pickedAmount;
		this.totalAmount = totalAmount;
		this.minDistance = minDistance;
	}

	public object Clone()
    {
        // MemberwiseClone makes a shallow copy, but every field is a string or a value type, so
        // the copy's counts change on their own.
        return this.MemberwiseClone();
    }
}
