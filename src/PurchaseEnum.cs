/// <summary>
/// The ruby packs the money cards sell; each store maps them to its product ids.
/// </summary>
public enum PurchaseEnum {
	Ruby100,
	Ruby300,
	Ruby1000
}
