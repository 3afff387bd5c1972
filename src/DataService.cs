/*
 * Opens, or creates, a SQLite file under Application.persistentDataPath and serves Settings rows
 * by name and PurchaseStore rows by product id. The constructor makes both tables when absent and,
 * only while Settings is empty, seeds both from the existing_db JSON resource. All later calls
 * read or write that one connection.
 */
using System.IO;
using System.Text.Json;
using UnityEngine;
using SQLite4Unity3d;

/// <summary>
/// The settings database (SQLite) under Application.persistentDataPath: the Settings rows the game
/// reads by name and the store's products. A new database is filled from Resources/existing_db.json.
/// </summary>
public class DataService {

	private class Rows {
		public SettingDb.Settings[] Settings { get; set; }
		public PurchaseStore[] PurchaseStore { get; set; }
	}

	private readonly SQLiteConnection _connection;

	public DataService(string dbFile) {
		_connection = new SQLiteConnection(Path.Combine(Application.persistentDataPath, dbFile), SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create);
		_connection.CreateTable<SettingDb.Settings>();
		_connection.CreateTable<PurchaseStore>();
		// Only an empty Settings table triggers seeding; both inserts share one transaction, so a
		// failure leaves Settings empty and the next start seeds again.
		if (_connection.Table<SettingDb.Settings>().Count() == 0) {
			Rows rows = JsonSerializer.Deserialize<Rows>(Resources.Load<TextAsset>("existing_db").text);
			_connection.RunInTransaction(() => {
				_connection.InsertAll(rows.Settings);
				_connection.InsertAll(rows.PurchaseStore);
			});
		}
	}

	/// <summary>
	/// Returns null when no row has that name; with duplicates the first row found wins.
	/// </summary>
	public SettingDb.Settings GetStringWithName(string name) {
		return _connection.Table<SettingDb.Settings>().Where(x => x.Name == name).FirstOrDefault();
	}

	public PurchaseStore GetProductInfo(string productId) {
		return _connection.Table<PurchaseStore>().Where(x => x.ProductId == productId).FirstOrDefault();
	}

	public void InsertOrReplacePurchase(PurchaseStore purchase) {
		_connection.InsertOrReplace(purchase);
	}

	public void ActiveProductId(string productId) {
		// An unknown productId updates no rows and raises no error.
		_connection.Execute("UPDATE PurchaseStore SET Active = 1 WHERE ProductId = ?", productId);
	}
}
