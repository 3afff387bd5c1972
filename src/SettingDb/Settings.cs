/*
 * SQLite row for one named setting, keyed by Id, holding both string and integer values.
 */
using UnityEngine;
using SQLite4Unity3d;

namespace SettingDb {
	public class Settings {

		[PrimaryKey]
		public int Id { get; set; }
		public string Name { get; set; }
		public string ValueString { get; set; }
		public int ValueInt { get; set; }
	}
}
