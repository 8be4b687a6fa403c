/// <summary>
/// The first value is the default, which NorriMexSettings treats as unknown and replaces with PlayStore.
/// </summary>
public enum PurchaseMarket {
	iOS,
	PlayStore,
	SK
}
