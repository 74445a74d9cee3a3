/// <summary>
/// The three save formats, numbered zero to two in declaration order.
/// </summary>
public enum SaveFormat
{
    Binary,
    XML,
    JSON
}
