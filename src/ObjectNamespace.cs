/// <summary>
/// Holds nothing yet; CharacterBehaviour imports it.
/// </summary>
namespace ObjectNamespace {
}
