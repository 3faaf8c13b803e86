// Stand-in for Android's API (Java.Util.UUID), not the real one.

namespace Java.Util;

public class UUID
{
    private UUID()
    {
    }

    public static UUID? FromString(string? name)
    {
        Guid.Parse(name ?? string.Empty);
        return new UUID();
    }
}
