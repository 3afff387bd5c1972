/*
 * SQLite table row for a store product, keyed by Id, with an integer active flag.
 */
using UnityEngine;
using SQLite4Unity3d;

public class PurchaseStore {

	[PrimaryKey]
	public int Id { get; set; }
	public string ProductId { get; set; }
	public string Price { get; set; }
	public int Active { get; set; }
}
