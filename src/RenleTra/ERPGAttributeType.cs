namespace RenleTra
{
    /// <summary>
    /// RPG attribute type
    /// </summary>
    public enum ERPGAttributeType
    {
        /// <summary>
        /// Values start at one, so a default zero never matches any attribute and signals an unset
        /// type.
        /// </summary>
        HP = 1,
        SPEED = 2,
        CAR_HP = 3
    }
}
