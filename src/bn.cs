/// <summary>
/// Boxes a value so it can be carried through a LINQ chain as a reference.
/// </summary>
public class bn<T> {
	private T value;

	public bn(T value) {
		this.value = value;
	}

	public T Value {
		get { return value; }
	}
}
