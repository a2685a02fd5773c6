namespace SolleRen.CommonControls.UI
{
    /// <summary>
    /// How much of a tool's settings the user is shown: beginners see fewer options.
    /// </summary>
    public enum UserProficiencyLevel
    {
        Advanced,
        Beginner,
    }
}
