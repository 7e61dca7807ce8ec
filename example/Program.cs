// The host's part, played in place of the engine; the scene and the player loop come next.
public static class Example
{
    public static void Main() { }
}
