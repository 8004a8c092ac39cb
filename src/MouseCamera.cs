/// <summary>
/// Holds only an Update method with an empty body, so it does nothing.
/// </summary>
public class MouseCamera {

	void Update () {
	
	}
}
