// Stand-in for the asset-store StringFast (a reusable string builder for UI numbers).
using System.Text;

public class StringFast
{
    private readonly StringBuilder buffer;

    public StringFast(int capacity) => buffer = new StringBuilder(capacity);

    /// <summary>Sets the content to the number.</summary>
    public StringFast S(int value)
    {
        buffer.Clear().Append(value);
        return this;
    }

    public override string ToString() => buffer.ToString();
}
