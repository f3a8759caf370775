/// <summary>
/// Marks types that use a physics body; IPhysicsProxy builds on it.
/// </summary>
public interface IPhysicsUser
{
}
