public class Scream : Weapoon
{
    /// <summary>
    /// Empty override, so firing this weapon has no effect.
    /// </summary>
    public override void Shot()
    {
        // Not needed :D
    }
}
