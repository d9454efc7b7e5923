/// <summary>
/// Тип входов, в которые может попадать пользователь
/// </summary>
public enum BankEnterType
{
    /// <summary>
    /// Members take implicit values 0 to 3 in declaration order, so inserting or reordering entries
    /// changes any stored or serialized value.
    /// </summary>
    LEFT_ENTER,
    RIGHT_ENTER,
    TOP_ENTER,
    BOTTOM_ENTER
}
