using System;

// Platform-specific prompt art (referenced by App, not read by the game)
[Serializable]
public class PlatformInputGraphics
{
}
