/// <summary>
/// Which rigidbody velocities to serialize: linear only, angular only, or both.
/// </summary>
public enum OnSerializeRigidBody
{
    OnlyVelocity,
    OnlyAngularVelocity,
    All
}
