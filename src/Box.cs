/// <summary>
/// Boxes a value so it can be carried through a LINQ chain as a reference.
/// </summary>
public class Box<T> {
	private T value;

	public Box(T value) {
		this.value = value;
	}

	public T Value {
		get { return value; }
	}
}
