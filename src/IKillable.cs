/// <summary>
/// A fighter that can be killed outright.
/// </summary>
public interface IKillable
{
	void Kill();
}
